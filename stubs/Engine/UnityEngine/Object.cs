// Stand-in for UnityEngine.Object: the base of every engine object. An object compares equal to
// null once it is destroyed, as Unity's do, and a new one has an empty name. Destroy is carried out
// at the end of the frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Object
    {
        private string objectName;
        internal bool destroyed;

        public virtual string name
        {
            get => objectName ?? "";
            set => objectName = value;
        }

        public static bool operator ==(Object a, Object b)
        {
            var aNull = a is null || a.destroyed;
            var bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other)
        {
            if (other is Object o) return this == o;
            return other == null && destroyed;
        }

        public override int GetHashCode() => base.GetHashCode();

        public override string ToString() => $"{name} ({GetType().Name})";

        public static void Destroy(Object obj)
        {
            if (obj == null) return;
            PlayerLoop.ScheduleDestroy(obj);
        }

        public static void Destroy(Object obj, float delay)
        {
            if (obj == null) return;
            PlayerLoop.ScheduleDestroy(obj, delay);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj == null) return;
            obj.DestroyNow();
        }

        /// <summary>Carries the destruction out: engine objects release what they hold.</summary>
        internal virtual void DestroyNow()
        {
            destroyed = true;
        }

        public static T FindObjectOfType<T>() => FindObjectsOfType<T>(false).FirstOrDefault();

        public static T[] FindObjectsOfType<T>() => FindObjectsOfType<T>(false);

        /// <summary>Components of the scene (not of prefabs or assets) that are of type T.</summary>
        public static T[] FindObjectsOfType<T>(bool includeInactive)
        {
            var result = new List<T>();
            foreach (var go in GameObject.SceneObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                foreach (var c in go.ComponentList)
                {
                    if (c is T t) result.Add(t);
                }
            }
            return result.ToArray();
        }
    }
}
