// Stand-in for HTC Vive Input Utility's input side (HTC.UnityPlugin.Vive: ViveInput, HandRole,
// ControllerButton, ViveRoleProperty). A headset is a device and is not rebuilt: the host or a test
// presses the controllers' buttons with SimulatePress / SimulateRelease / SimulateClick, seen from
// the next frame on (GetPressDown true in that frame, GetPressUp in the frame of the release).
using System;
using StandIns.Devices;
using UnityEngine;

namespace HTC.UnityPlugin.Vive
{
    public enum HandRole
    {
        RightHand,
        LeftHand
    }

    public enum ControllerButton
    {
        None,
        Trigger
    }

    public static class ViveInput
    {
        private static readonly DeviceButtons<(HandRole, ControllerButton)> buttons = new DeviceButtons<(HandRole, ControllerButton)>();

        public static bool GetPressDown(HandRole role, ControllerButton button) => buttons.GetDown((role, button));

        public static bool GetPressUp(HandRole role, ControllerButton button) => buttons.GetUp((role, button));

        // ----- Device side: the host or a test presses the controllers' buttons ----------------

        /// <summary>Presses and holds the button from the next frame on.</summary>
        public static void SimulatePress(HandRole role, ControllerButton button) => buttons.Schedule((role, button), true);

        /// <summary>Releases the button in the next frame.</summary>
        public static void SimulateRelease(HandRole role, ControllerButton button) => buttons.Schedule((role, button), false);

        /// <summary>Presses the button in the next frame and releases it in the frame after.</summary>
        public static void SimulateClick(HandRole role, ControllerButton button) => buttons.Click((role, button));
    }

    /// <summary>Which device (here: which hand) a raycaster or pose follows.</summary>
    [Serializable]
    public class ViveRoleProperty
    {
        [SerializeField] private HandRole role;

        public static ViveRoleProperty New(HandRole role) => new ViveRoleProperty { role = role };

        public HandRole handRole => role;

        public void Set(ViveRoleProperty other)
        {
            if (other == null) throw new ArgumentNullException(nameof(other));
            role = other.role;
        }

        public void Set(HandRole value) => role = value;

        public override string ToString() => $"{nameof(HandRole)}.{role}";
    }
}
