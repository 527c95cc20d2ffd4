// Stand-in for UnityEngine.Screen and Cursor: the window (1920x1080 full screen by default) and the
// mouse cursor as plain state. There is no window; the host listens to Screen.Changed to show mode changes.
using System;

namespace UnityEngine
{
    public enum FullScreenMode
    {
        ExclusiveFullScreen,
        FullScreenWindow,
        MaximizedWindow,
        Windowed
    }

    public static class Screen
    {
        private static int screenWidth = 1920;
        private static int screenHeight = 1080;
        private static FullScreenMode mode = FullScreenMode.FullScreenWindow;

        /// <summary>Stand-in only: raised after the size or the full-screen mode changed.</summary>
        public static event Action Changed;

        public static int width => screenWidth;

        public static int height => screenHeight;

        public static bool fullScreen
        {
            get => mode != FullScreenMode.Windowed;
            set
            {
                if (value == fullScreen) return;
                Set(screenWidth, screenHeight, value ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed);
            }
        }

        private static void Set(int w, int h, FullScreenMode m)
        {
            if (w == screenWidth && h == screenHeight && m == mode) return;
            screenWidth = w;
            screenHeight = h;
            mode = m;
            Changed?.Invoke();
        }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }
}
