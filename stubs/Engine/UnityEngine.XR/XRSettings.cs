// Stand-in for UnityEngine.XR (XRSettings): a headset that is present or not. There is no
// VR runtime; the host or a test switches the headset with XRSettings.SimulateHeadset.
using System;

namespace UnityEngine.XR
{
    public static class XRSettings
    {
        private static bool present;
        private static bool xrEnabled = true;
        private static string loaded = "";

        /// <summary>Raised after SimulateHeadset changed the device state (stand-in only).</summary>
        public static event Action DeviceChanged;

        /// <summary>Whether a headset is connected, a device is loaded and XR is on.</summary>
        public static bool isDeviceActive => present && xrEnabled && loaded.Length > 0;

        /// <summary>
        /// Stand-in only: plugs in (true) or unplugs (false) the headset. Plugged in, the OpenVR
        /// device is loaded and enabled, as at the start of a VR-enabled build with a headset.
        /// </summary>
        public static void SimulateHeadset(bool headsetPresent)
        {
            present = headsetPresent;
            loaded = headsetPresent ? "OpenVR" : "";
            if (headsetPresent) xrEnabled = true;
            DeviceChanged?.Invoke();
        }
    }
}
