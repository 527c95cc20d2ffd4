// Stand-in for UnityEngine.XR (XRSettings, XRDevice): a headset that is present or not. There is no
// VR runtime; the host or a test switches the headset with XRSettings.SimulateHeadset.
using System;

namespace UnityEngine.XR
{
    public static class XRSettings
    {
        private static bool present;
        private static bool xrEnabled = true;
        private static string loaded = "";

        /// <summary>Raised after SimulateHeadset or LoadDeviceByName changed the device state (stand-in only).</summary>
        public static event Action DeviceChanged;

        /// <summary>Whether a headset is connected, a device is loaded and XR is on.</summary>
        public static bool isDeviceActive => present && xrEnabled && loaded.Length > 0;

        public static bool enabled
        {
            get => xrEnabled && loaded.Length > 0;
            set
            {
                if (xrEnabled == value) return;
                xrEnabled = value;
                DeviceChanged?.Invoke();
            }
        }

        /// <summary>The name of the loaded XR device ("OpenVR" with the headset, else empty).</summary>
        public static string loadedDeviceName => loaded;

        public static string[] supportedDevices => new[] { "None", "OpenVR" };

        public static int eyeTextureWidth => isDeviceActive ? 1440 : 0;

        public static int eyeTextureHeight => isDeviceActive ? 1600 : 0;

        public static float eyeTextureResolutionScale { get; set; } = 1f;

        public static float renderViewportScale { get; set; } = 1f;

        /// <summary>Loads a device by name (the loading takes effect at once here); "None" or "" unloads.</summary>
        public static void LoadDeviceByName(string deviceName)
        {
            loaded = deviceName == null || deviceName == "None" ? "" : deviceName;
            DeviceChanged?.Invoke();
        }

        public static void LoadDeviceByName(string[] prioritizedDeviceNameList)
        {
            foreach (var name in prioritizedDeviceNameList)
            {
                if (name == "None" || name == "OpenVR" && !present) continue;
                LoadDeviceByName(name);
                return;
            }
            LoadDeviceByName("None");
        }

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

    public static class XRDevice
    {
        public static bool isPresent => XRSettings.isDeviceActive;

        public static string model => XRSettings.isDeviceActive ? "Vive MV" : "";

        public static float refreshRate => XRSettings.isDeviceActive ? 90f : 0f;
    }
}
