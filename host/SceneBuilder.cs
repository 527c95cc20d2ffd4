// The start, part 1: the scene. Unity would load a scene and its prefabs; there are none here, so
// the scene is built in code: the objects the installers and scripts look up, with their serialized
// fields set. Fields not set by hand are filled by one reflective rule (see Fill), art is blank.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
    public class SceneBuilder
    {
        private const int MaxDepth = 8;

        private readonly Dictionary<Type, Component> singletons = new Dictionary<Type, Component>();

        /// <summary>Concrete types for fields whose declared type is abstract, by "Owner.field".</summary>
        private readonly Dictionary<string, Type> concrete = new Dictionary<string, Type>();

        public readonly GameObject Root;

        public SceneBuilder(string rootName)
        {
            Root = new GameObject(rootName, typeof(RectTransform));
            Root.SetActive(false);
        }

        /// <summary>Components that come with another one on its object, as on the prefab.</summary>
        private readonly Dictionary<Type, Type> companions = new Dictionary<Type, Type>();

        public void Concrete<TOwner>(string field, Type type) => concrete[typeof(TOwner).Name + "." + field] = type;

        public void Companion<T, TCompanion>() => companions[typeof(T)] = typeof(TCompanion);

        /// <summary>A scene object that fields of its type elsewhere in the scene point at.</summary>
        public T Single<T>(string name, Transform parent = null) where T : Component
        {
            var component = Child(name, parent ?? Root.transform).AddComponent<T>();
            singletons[typeof(T)] = component;
            return component;
        }

        public T Add<T>(string name, Transform parent) where T : Component => (T)Add(typeof(T), name, parent);

        public Component Add(Type type, string name, Transform parent) => With(Child(name, parent), type);

        private Component With(GameObject go, Type type)
        {
            var component = go.AddComponent(type);
            if (companions.TryGetValue(type, out var companion)) Fill(go.AddComponent(companion));
            return component;
        }

        public static GameObject Child(string name, Transform parent, bool active = true)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go;
        }

        /// <summary>A prefab: not in the scene, filled like a scene object.</summary>
        public T Prefab<T>(string name) where T : Component => (T)Prefab(typeof(T), name);

        private Component Prefab(Type type, string name)
        {
            var go = new GameObject(name, typeof(RectTransform));
            Object.MarkAsAsset(go);
            var component = With(go, type);
            Fill(component);
            return component;
        }

        /// <summary>
        /// Fills every serialized field still unset, through the tree: a field of a project type takes
        /// the component of its type on the object or a parent, else the scene object of its type,
        /// else a new child named after the field, as a field of an engine type always does (a prefab when the field's name says so); a GameObject
        /// field a new child; an array one element; a string is empty; sprites, textures and
        /// materials blank art.
        /// </summary>
        public void Fill(Component component, int depth = 0)
        {
            if (depth > MaxDepth) return;
            foreach (var field in SerializedFields(component.GetType()))
            {
                var current = field.GetValue(component);
                if (current is Object o ? o != null : current != null && !(current is Array a && a.Length == 0)) continue;
                var type = field.FieldType;
                if (type == typeof(string)) field.SetValue(component, "");
                else if (type.IsArray)
                {
                    var element = Make(component, field, type.GetElementType(), depth);
                    if (element == null) continue;
                    var array = Array.CreateInstance(type.GetElementType(), 1);
                    array.SetValue(element, 0);
                    field.SetValue(component, array);
                }
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    field.SetValue(component, Activator.CreateInstance(type));
                }
                else
                {
                    var value = Make(component, field, type, depth);
                    if (value != null) field.SetValue(component, value);
                }
            }
        }

        private object Make(Component owner, FieldInfo field, Type type, int depth)
        {
            if (type == typeof(GameObject)) return Child(field.Name, owner.transform);
            if (type == typeof(Transform)) return Child(field.Name, owner.transform).transform;
            if (type == typeof(Sprite)) return BlankSprite();
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(1, 1);
            if (type == typeof(Material)) return new Material(Shader.Find("Unlit/Texture"));
            if (!typeof(Component).IsAssignableFrom(type)) return null;

            if (type.Assembly != typeof(MonoBehaviour).Assembly)
            {
                var near = owner.GetComponentsInParent<Component>().FirstOrDefault(type.IsInstanceOfType);
                if (near != null) return near;
                var single = singletons.Values.FirstOrDefault(type.IsInstanceOfType);
                if (single != null) return single;
            }

            if (type.IsAbstract && !concrete.TryGetValue(owner.GetType().Name + "." + field.Name, out type)) return null;
            if (field.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0) return Prefab(type, type.Name);
            var made = Add(type, field.Name, owner.transform);
            Fill(made, depth + 1);
            return made;
        }

        /// <summary>Blank art: a sprite of one pixel.</summary>
        public static Sprite BlankSprite() => Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t.Assembly != typeof(MonoBehaviour).Assembly; t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField))) yield return f;
                }
            }
        }
    }
}
