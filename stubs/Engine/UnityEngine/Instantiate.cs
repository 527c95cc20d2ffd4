// Stand-in for UnityEngine.Object.Instantiate: copies a GameObject tree with its components, or an
// asset object. Each component's instance fields are copied (all visibilities, base classes too,
// the stand-in components' engine state included); references to objects of the copied tree are
// pointed at their copies, other references stay. Arrays and List<T> get new containers with
// remapped items, [Serializable] plain classes are copied deeply, UnityEvents come out new and
// empty, delegates are not copied, and other objects (dictionaries, subjects, services: what
// Unity does not serialize) and [NonSerialized] fields keep the copy's own initial value. The copy gets Awake/OnEnable when
// it lands active in the scene, and Start on the next frame. A tree marked as an asset (a prefab,
// see MarkAsAsset) is never in the scene; copies of it are.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public partial class Object
    {
        private const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Engine bookkeeping that a copy gets fresh, never from the original.</summary>
        private static readonly HashSet<FieldInfo> notCopied = new HashSet<FieldInfo>(new[]
        {
            typeof(Object).GetField(nameof(destroyed), InstanceFields),
            typeof(Component).GetField("owner", InstanceFields),
            typeof(Transform).GetField("parentTransform", InstanceFields),
            typeof(Transform).GetField(nameof(Transform.Children), InstanceFields),
            typeof(MonoBehaviour).GetField(nameof(MonoBehaviour.Awoken), InstanceFields),
            typeof(MonoBehaviour).GetField(nameof(MonoBehaviour.Started), InstanceFields),
            typeof(MonoBehaviour).GetField(nameof(MonoBehaviour.Enabled), InstanceFields)
        }.Where(f => f != null));

        /// <summary>
        /// Stand-in only: makes a GameObject tree an asset (a prefab), as one saved in the project would
        /// be: it leaves the scene (its behaviours stop, FindObjectOfType no longer sees it) and gets no
        /// messages; components added to it later stay asleep too. Mark a new object before adding its
        /// components so that none of them wakes; Instantiate of it gives scene objects.
        /// </summary>
        public static void MarkAsAsset(GameObject go)
        {
            if (go == null) throw new ArgumentNullException(nameof(go));
            if (go.transform.parent != null) go.transform.SetParent(null, true);
            var before = go.Subtree().Where(g => g.activeInHierarchy).ToList();
            foreach (var g in go.Subtree()) g.IsAsset = true;
            Lifecycle.ActivationChanged(go, before);
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, true, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null, null);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)Clone(original, parent, worldPositionStays, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Clone(original, null, true, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Clone(original, parent, true, position, rotation);

        public static Object Instantiate(Object original) => Clone(original, null, true, null, null);

        public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, false, null, null);

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) =>
            Clone(original, parent, instantiateInWorldSpace, null, null);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, true, position, rotation);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) =>
            Clone(original, parent, true, position, rotation);

        private static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var source = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (source == null) return CloneAsset(original, map);

            var root = CloneTree(source, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component c) CopyFields(c, pair.Value, c.GetType(), map);
            }

            var t = root.transform;
            if (parent != null) parent.AttachChild(t);
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation ?? Quaternion.identity;
            }
            else if (parent == null || worldSpace)
            {
                var s = source.transform;
                var scale = s.lossyScale;
                var parentScale = parent == null ? Vector3.one : parent.lossyScale;
                t.position = s.position;
                t.rotation = s.rotation;
                t.localScale = new Vector3(scale.x / NonZero(parentScale.x), scale.y / NonZero(parentScale.y), scale.z / NonZero(parentScale.z));
            }

            if (parent == null || !parent.gameObject.IsAsset)
            {
                foreach (var g in root.Subtree()) g.IsAsset = false;
                Lifecycle.ActivationChanged(root, new List<GameObject>());
            }
            return (Object)map[original];
        }

        private static float NonZero(float f) => f == 0f ? 1f : f;

        /// <summary>Copies the objects and components of a tree, asleep (as an asset) until placed.</summary>
        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name) { IsAsset = true };
            map[source] = go;
            if (source.transform.GetType() != typeof(Transform)) go.AddComponent(source.transform.GetType());
            map[source.transform] = go.transform;
            foreach (var c in source.ComponentList.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(go);
                go.ComponentList.Add(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform.Children)
            {
                go.transform.AttachChild(CloneTree(child.gameObject, map).transform);
            }
            go.layer = source.layer;
            go.tag = source.tag;
            go.SetActive(source.activeSelf);
            return go;
        }

        /// <summary>Copies an object that is no GameObject or component (a ScriptableObject, a material, ...).</summary>
        private static Object CloneAsset(Object original, Dictionary<object, object> map)
        {
            if (original is Material material) return new Material(material) { name = material.name + "(Clone)" };
            var type = original.GetType();
            var copy = (Object)(type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type));
            map[original] = copy;
            CopyFields(original, copy, type, map);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        private static void CopyFields(object source, object target, Type type, Dictionary<object, object> map)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(InstanceFields))
                {
                    if (notCopied.Contains(f) || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    f.SetValue(target, Remap(f.GetValue(source), f.GetValue(target), map));
                }
            }
        }

        private static object Remap(object value, object own, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _:
                    return value;
                case Delegate _:
                    return own;
            }
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum) return value;
            if (type.IsValueType)
            {
                if (!HoldsReferences(type)) return value;
                CopyFields(value, value, type, map); // value is a boxed copy already: remap its fields in place
                return value;
            }
            if (IsUnityEvent(type)) return Activator.CreateInstance(type, true);
            if (map.TryGetValue(value, out var done)) return done;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = copy;
                for (var i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), null, map), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                map[value] = list;
                foreach (var item in (IList)value) list.Add(Remap(item, null, map));
                return list;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !(type.Namespace ?? "").StartsWith("System"))
            {
                var copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : RuntimeHelpers.GetUninitializedObject(type);
                map[value] = copy;
                CopyFields(value, copy, type, map);
                return copy;
            }
            return own;
        }

        private static readonly Dictionary<Type, bool> holdsReferences = new Dictionary<Type, bool>();

        private static bool HoldsReferences(Type type)
        {
            lock (holdsReferences)
            {
                if (holdsReferences.TryGetValue(type, out var known)) return known;
            }
            var result = FindReferences(type);
            lock (holdsReferences) holdsReferences[type] = result;
            return result;
        }

        private static bool FindReferences(Type type)
        {
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var ft = f.FieldType;
                if (ft.IsPrimitive || ft.IsEnum || ft == type) continue;
                if (!ft.IsValueType || HoldsReferences(ft)) return true;
            }
            return false;
        }

        private static bool IsUnityEvent(Type type)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                if (t.Namespace == "UnityEngine.Events" && t.Name.StartsWith("UnityEvent")) return true;
            }
            return false;
        }
    }

    /// <summary>Stand-in for UnityEngine.ScriptableObject: a plain data object made by CreateInstance.</summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            foreach (var message in new[] { "Awake", "OnEnable" })
            {
                try
                {
                    Lifecycle.Message(type, message)?.Invoke(so, null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
            }
            return so;
        }
    }
}
