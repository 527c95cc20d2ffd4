// Stand-in for HTC Vive Input Utility's input side (HTC.UnityPlugin.Vive: ViveInput, HandRole,
// ControllerButton, ViveRoleProperty). A headset is a device and is not rebuilt: the host or a test
// presses the controllers' buttons with SimulatePress / SimulateRelease / SimulateClick, seen from
// the next frame on (GetPressDown true in that frame, GetPress while held, GetPressUp in the frame
// of the release), and the AddPressDown/AddPressUp callbacks run in that frame after Update.
using System;
using System.Collections.Generic;
using StandIns.Devices;
using UnityEngine;

namespace HTC.UnityPlugin.Vive
{
    public enum HandRole
    {
        RightHand,
        LeftHand,
        ExternalCamera
    }

    public enum ControllerButton
    {
        None,
        Trigger,
        Pad,
        Grip,
        PadTouch,
        Menu,
        HairTrigger,
        FullTrigger
    }

    public static class ViveInput
    {
        private static readonly DeviceButtons<(HandRole, ControllerButton)> buttons = new DeviceButtons<(HandRole, ControllerButton)>();
        private static readonly Dictionary<(HandRole, ControllerButton), List<Action>> downHandlers = new Dictionary<(HandRole, ControllerButton), List<Action>>();
        private static readonly Dictionary<(HandRole, ControllerButton), List<Action>> upHandlers = new Dictionary<(HandRole, ControllerButton), List<Action>>();

        public static bool GetPress(HandRole role, ControllerButton button) => buttons.Get((role, button));

        public static bool GetPressDown(HandRole role, ControllerButton button) => buttons.GetDown((role, button));

        public static bool GetPressUp(HandRole role, ControllerButton button) => buttons.GetUp((role, button));

        /// <summary>The callback runs in each frame in which the button goes down.</summary>
        public static void AddPressDown(HandRole role, ControllerButton button, Action callback) => Add(downHandlers, role, button, callback);

        /// <summary>The callback runs in each frame in which the button is released.</summary>
        public static void AddPressUp(HandRole role, ControllerButton button, Action callback) => Add(upHandlers, role, button, callback);

        public static void RemovePressDown(HandRole role, ControllerButton button, Action callback) => Remove(downHandlers, role, button, callback);

        public static void RemovePressUp(HandRole role, ControllerButton button, Action callback) => Remove(upHandlers, role, button, callback);

        // ----- Device side: the host or a test presses the controllers' buttons ----------------

        /// <summary>Presses and holds the button from the next frame on.</summary>
        public static void SimulatePress(HandRole role, ControllerButton button)
        {
            Hook();
            buttons.Schedule((role, button), true);
        }

        /// <summary>Releases the button in the next frame.</summary>
        public static void SimulateRelease(HandRole role, ControllerButton button)
        {
            Hook();
            buttons.Schedule((role, button), false);
        }

        /// <summary>Presses the button in the next frame and releases it in the frame after.</summary>
        public static void SimulateClick(HandRole role, ControllerButton button)
        {
            Hook();
            buttons.Click((role, button));
        }

        // ----- Callbacks -----------------------------------------------------------------------

        private static void Add(Dictionary<(HandRole, ControllerButton), List<Action>> handlers, HandRole role, ControllerButton button, Action callback)
        {
            if (callback == null) return;
            Hook();
            lock (handlers)
            {
                if (!handlers.TryGetValue((role, button), out var list)) handlers[(role, button)] = list = new List<Action>();
                list.Add(callback);
            }
        }

        private static void Remove(Dictionary<(HandRole, ControllerButton), List<Action>> handlers, HandRole role, ControllerButton button, Action callback)
        {
            lock (handlers)
            {
                if (handlers.TryGetValue((role, button), out var list)) list.Remove(callback);
            }
        }

        /// <summary>Runs Tick once a frame; the loop forgets its handlers on PlayerLoop.Reset, so every device call re-hooks.</summary>
        private static void Hook()
        {
            PlayerLoop.OnUpdate -= Tick;
            PlayerLoop.OnUpdate += Tick;
        }

        private static void Tick()
        {
            Fire(downHandlers, buttons.GetDown);
            Fire(upHandlers, buttons.GetUp);
        }

        private static void Fire(Dictionary<(HandRole, ControllerButton), List<Action>> handlers, Func<(HandRole, ControllerButton), bool> happened)
        {
            var due = new List<Action>();
            lock (handlers)
            {
                foreach (var pair in handlers)
                {
                    if (pair.Value.Count == 0 || !happened(pair.Key)) continue;
                    due.AddRange(pair.Value);
                }
            }
            foreach (var callback in due)
            {
                try
                {
                    callback();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    /// <summary>Which device (here: which hand) a raycaster or pose follows.</summary>
    [Serializable]
    public class ViveRoleProperty
    {
        [SerializeField] private HandRole role;

        public static ViveRoleProperty New(HandRole role) => new ViveRoleProperty { role = role };

        public Type roleType => typeof(HandRole);

        public int roleValue => (int)role;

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
