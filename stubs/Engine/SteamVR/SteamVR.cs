// Stand-in for SteamVR 1.x's controller input (Valve.VR.EVRButtonId and the global
// SteamVR_Controller with its Device). A headset is a device and is not rebuilt: the host or a test
// presses buttons with SteamVR_Controller.SimulatePress / SimulateRelease / SimulateClick (seen from
// the next frame on, GetPressDown in that frame, GetPressUp in the frame of the release) and moves
// the touchpad or trigger with SimulateAxis (seen at once, like a position).
using System;
using System.Collections.Generic;
using StandIns.Devices;
using UnityEngine;

namespace Valve.VR
{
    /// <summary>OpenVR's button ids (values as in openvr_api).</summary>
    public enum EVRButtonId
    {
        k_EButton_System = 0,
        k_EButton_SteamVR_Touchpad = 32,
        k_EButton_SteamVR_Trigger = 33
    }
}

public class SteamVR_Controller
{
    /// <summary>OpenVR's k_unMaxTrackedDeviceCount.</summary>
    public const int MaxDevices = 64;

    private static readonly Device[] devices = new Device[MaxDevices];
    private static readonly DeviceButtons<(int, Valve.VR.EVRButtonId)> buttons = new DeviceButtons<(int, Valve.VR.EVRButtonId)>();
    private static readonly Dictionary<(int, Valve.VR.EVRButtonId), Vector2> axes = new Dictionary<(int, Valve.VR.EVRButtonId), Vector2>();

    /// <summary>The controller (tracked device) with this index.</summary>
    public static Device Input(int deviceIndex)
    {
        if (deviceIndex < 0 || deviceIndex >= MaxDevices) throw new IndexOutOfRangeException($"SteamVR device index {deviceIndex} is out of range.");
        lock (devices)
        {
            return devices[deviceIndex] ?? (devices[deviceIndex] = new Device((uint)deviceIndex));
        }
    }

    public class Device
    {
        public Device(uint i)
        {
            index = i;
        }

        public uint index { get; private set; }

        public bool GetPress(Valve.VR.EVRButtonId buttonId) => buttons.Get(((int)index, buttonId));

        public bool GetPressDown(Valve.VR.EVRButtonId buttonId) => buttons.GetDown(((int)index, buttonId));

        public bool GetPressUp(Valve.VR.EVRButtonId buttonId) => buttons.GetUp(((int)index, buttonId));

        /// <summary>The axis position (touchpad x/y in [-1, 1], trigger x in [0, 1]); zero when untouched.</summary>
        public Vector2 GetAxis(Valve.VR.EVRButtonId buttonId = Valve.VR.EVRButtonId.k_EButton_SteamVR_Touchpad)
        {
            lock (axes) return axes.TryGetValue(((int)index, buttonId), out var v) ? v : Vector2.zero;
        }
    }

    // ----- Device side: the host or a test works the controllers ---------------------------

    /// <summary>Presses and holds the button from the next frame on.</summary>
    public static void SimulatePress(int deviceIndex, Valve.VR.EVRButtonId buttonId) => buttons.Schedule((deviceIndex, buttonId), true);

    /// <summary>Releases the button in the next frame.</summary>
    public static void SimulateRelease(int deviceIndex, Valve.VR.EVRButtonId buttonId) => buttons.Schedule((deviceIndex, buttonId), false);

    /// <summary>Presses the button in the next frame and releases it in the frame after.</summary>
    public static void SimulateClick(int deviceIndex, Valve.VR.EVRButtonId buttonId) => buttons.Click((deviceIndex, buttonId));

    /// <summary>Sets an axis (touchpad, trigger) of the controller; Vector2.zero lets go of it.</summary>
    public static void SimulateAxis(int deviceIndex, Valve.VR.EVRButtonId buttonId, Vector2 value)
    {
        lock (axes) axes[(deviceIndex, buttonId)] = value;
    }
}
