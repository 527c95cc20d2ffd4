// Stand-in for UnityEngine.GameObject: a named holder of components with a Transform, active
// state and layer. Activation changes run the MonoBehaviour messages as Unity does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        private static readonly List<GameObject> live = new List<GameObject>();

        internal readonly List<Component> ComponentList = new List<Component>();
        private bool active = true;

        /// <summary>True for prefabs and assets: they are not in the scene and get no messages.</summary>
        internal bool IsAsset;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, Type.EmptyTypes)
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            live.Add(this);
            var t = new Transform();
            t.Attach(this);
            ComponentList.Add(t);
            foreach (var type in components) AddComponent(type);
        }

        public Transform transform => (Transform)ComponentList[0];

        public GameObject gameObject => this;

        /// <summary>
        /// Any int is kept here; Unity allows only layers 0 to 31 and rejects other values with an
        /// error.
        /// </summary>
        public int layer { get; set; }

        public string tag { get; set; } = "Untagged";

        public bool activeSelf => active;

        public bool activeInHierarchy
        {
            get
            {
                if (IsAsset || destroyed || !active) return false;
                var parent = transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        /// <summary>Live scene objects, prefabs and assets left out.</summary>
        internal static IEnumerable<GameObject> SceneObjects() => live.Where(g => !g.destroyed && !g.IsAsset).ToList();

        internal static IEnumerable<GameObject> AllLive() => live.ToList();

        internal static void ForgetAll() => live.Clear();

        public void SetActive(bool value)
        {
            if (active == value) return;
            var before = Subtree().Where(g => g.activeInHierarchy).ToList();
            active = value;
            Lifecycle.ActivationChanged(this, before);
        }

        /// <summary>This object and all below it, parents before children.</summary>
        internal IEnumerable<GameObject> Subtree()
        {
            yield return this;
            foreach (var child in transform.Children.ToList())
            {
                foreach (var g in child.gameObject.Subtree()) yield return g;
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || type.IsSubclassOf(typeof(Transform)))
            {
                return ReplaceTransform(type);
            }
            // DisallowMultipleComponent is not checked here, so a second instance is always added;
            // Unity refuses the second one when the type carries that attribute.
            var component = (Component)Activator.CreateInstance(type, true);
            component.Attach(this);
            ComponentList.Add(component);
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var needed in require.Types)
                {
                    if (needed != null && GetComponent(needed) == null) AddComponent(needed);
                }
            }
            Lifecycle.ComponentAdded(component);
            return component;
        }

        private Component ReplaceTransform(Type type)
        {
            var old = transform;
            if (old.GetType() == type) return old;
            var replacement = (Transform)Activator.CreateInstance(type, true);
            replacement.Attach(this);
            replacement.TakeOver(old);
            ComponentList[0] = replacement;
            return replacement;
        }

        public T GetComponent<T>() => ComponentList.OfType<T>().FirstOrDefault();

        public Component GetComponent(Type type) => ComponentList.FirstOrDefault(type.IsInstanceOfType);

        public T[] GetComponents<T>() => ComponentList.OfType<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive) =>
            GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            if (includeInactive || IsAsset || activeInHierarchy) Collect(this, includeInactive, result);
            return result.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !go.activeSelf) return;
            result.AddRange(go.ComponentList.OfType<T>());
            foreach (var child in go.transform.Children.ToList()) Collect(child.gameObject, includeInactive, result);
        }

        /// <summary>
        /// Here and in GetComponentsInParent, inactive objects are searched too; Unity skips
        /// components on inactive objects unless includeInactive is passed.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public T[] GetComponentsInParent<T>()
        {
            var result = new List<T>();
            for (var t = transform; t != null; t = t.parent) result.AddRange(t.gameObject.GetComponents<T>());
            return result.ToArray();
        }

        /// <summary>
        /// Only the name is compared, so a path such as Parent/Child never matches; Unity's Find
        /// treats a slash as a path down the hierarchy.
        /// </summary>
        public static GameObject Find(string name) =>
            SceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);

        internal override void DestroyNow()
        {
            if (destroyed) return;
            var parent = transform.parent;
            var subtree = Subtree().ToList();
            foreach (var g in subtree.AsEnumerable().Reverse())
            {
                foreach (var c in g.ComponentList.ToList()) Lifecycle.Destroying(c);
            }
            if (parent != null) transform.SetParent(null, false);
            foreach (var g in subtree)
            {
                foreach (var c in g.ComponentList) c.destroyed = true;
                g.destroyed = true;
                live.Remove(g);
            }
        }

        internal void RemoveComponent(Component c)
        {
            ComponentList.Remove(c);
        }
    }
}
