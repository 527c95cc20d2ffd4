// Part of the Unity stand-in: calls the MonoBehaviour messages (found by reflection, any
// visibility) when components are added, objects are activated or deactivated, behaviours are
// enabled or disabled, and objects are destroyed. An exception in a message is logged and the
// engine goes on, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Message(Type type, string name)
        {
            lock (messages)
            {
                if (messages.TryGetValue((type, name), out var found)) return found;
                MethodInfo method = null;
                for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    if (method != null) break;
                }
                messages[(type, name)] = method;
                return method;
            }
        }

        internal static bool Has(MonoBehaviour b, string name) => Message(b.GetType(), name) != null;

        /// <summary>Calls a message; an IEnumerator result (Start as a coroutine) is started as one.</summary>
        internal static void Send(MonoBehaviour b, string name)
        {
            var method = Message(b.GetType(), name);
            if (method == null) return;
            try
            {
                var result = method.Invoke(b, null);
                // Any message that returns IEnumerator is started as a coroutine here, Awake and
                // OnEnable included; Unity runs Start that way but never Awake.
                if (result is IEnumerator routine) b.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour b && b.gameObject.activeInHierarchy) Wake(b);
        }

        private static void Wake(MonoBehaviour b)
        {
            if (!b.Awoken)
            {
                b.Awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.Enabled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.Enabled = true;
                Send(b, "OnEnable");
            }
        }

        private static void Sleep(MonoBehaviour b)
        {
            // Coroutines stop here on enabled = false as well; Unity keeps a disabled behaviour's
            // coroutines running and stops them only when the object is deactivated or destroyed.
            PlayerLoop.StopCoroutines(b);
            if (!b.Enabled) return;
            b.Enabled = false;
            Send(b, "OnDisable");
        }

        internal static void ActivationChanged(GameObject root, List<GameObject> activeBefore)
        {
            var subtree = root.Subtree().ToList();
            foreach (var g in subtree)
            {
                var was = activeBefore.Contains(g);
                var now = g.activeInHierarchy;
                if (was == now) continue;
                foreach (var b in g.ComponentList.OfType<MonoBehaviour>().ToList())
                {
                    if (now) Wake(b);
                    else Sleep(b);
                }
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (!(behaviour is MonoBehaviour b) || b.gameObject == null || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Wake(b);
            else Sleep(b);
        }

        internal static void Destroying(Component c)
        {
            if (!(c is MonoBehaviour b)) return;
            Sleep(b);
            if (b.Awoken) Send(b, "OnDestroy");
        }

        /// <summary>Behaviours of the scene that are active and enabled, in creation order.</summary>
        internal static List<MonoBehaviour> Running() =>
            GameObject.SceneObjects()
                .Where(g => g.activeInHierarchy)
                .SelectMany(g => g.ComponentList.OfType<MonoBehaviour>())
                .Where(b => b.enabled && !b.destroyed)
                .ToList();
    }
}
