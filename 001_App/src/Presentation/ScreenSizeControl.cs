/*
 * Switches the application between fullscreen and windowed by setting Unity's Screen.fullScreen
 * flag.
 */
using UnityEngine;

namespace App.Presentation
{
    public static class ScreenSizeControl
    {
        public static void ToFullscreen() => Screen.fullScreen = true;

        public static void ToWindowed() => Screen.fullScreen = false;
    }
}
