// Stand-in for UnityEngine.Input: key and mouse states per frame. There is no keyboard or mouse;
// the host (or a test) presses keys and the mouse with PressKey/ClickMouse/MoveMouse, and the
// press is seen as "down" during the next frame, as a real press would be.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        C = 99,
        Q = 113,
        V = 118,
        X = 120,
        Z = 122,
        KeypadEnter = 271,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<int> pendingClicks = new HashSet<int>();
        private static readonly HashSet<int> clicks = new HashSet<int>();

        public static Vector3 mousePosition { get; private set; }

        public static bool anyKeyDown => down.Count > 0 || clicks.Count > 0;

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        public static bool GetMouseButtonDown(int button) => clicks.Contains(button);

        public static bool GetMouseButtonUp(int button) => clicks.Contains(button);

        /// <summary>Presses and releases a key: GetKeyDown is true during the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            lock (pending) pending.Add(key);
        }

        /// <summary>Moves the mouse to a screen position.</summary>
        public static void MoveMouse(Vector3 position) => mousePosition = position;

        /// <summary>Clicks a mouse button where the mouse is: down and up during the next frame.</summary>
        public static void ClickMouse(int button)
        {
            lock (pending) pendingClicks.Add(button);
        }

        internal static void BeginFrame()
        {
            lock (pending)
            {
                down.UnionWith(pending);
                pending.Clear();
                clicks.UnionWith(pendingClicks);
                pendingClicks.Clear();
            }
        }

        internal static void EndFrame()
        {
            down.Clear();
            clicks.Clear();
        }
    }
}
