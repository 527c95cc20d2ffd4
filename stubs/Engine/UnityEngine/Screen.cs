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

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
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

        public static float dpi => 96f;

        public static Resolution currentResolution => new Resolution { width = 1920, height = 1080, refreshRate = 60 };

        public static Resolution[] resolutions => new[] { currentResolution };

        public static bool fullScreen
        {
            get => mode != FullScreenMode.Windowed;
            set
            {
                if (value == fullScreen) return;
                Set(screenWidth, screenHeight, value ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed);
            }
        }

        public static FullScreenMode fullScreenMode
        {
            get => mode;
            set => Set(screenWidth, screenHeight, value);
        }

        public static void SetResolution(int width, int height, bool fullscreen) =>
            Set(width, height, fullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed);

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode) => Set(width, height, fullscreenMode);

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode, int preferredRefreshRate) =>
            Set(width, height, fullscreenMode);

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

        public static CursorLockMode lockState { get; set; }
    }
}
