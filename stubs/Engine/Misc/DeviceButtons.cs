// Part of the VR device stand-ins (HTC Vive input, SteamVR controllers): per-frame button state
// driven by the host or a test. A press or release asked for now takes effect in the next frame
// of the PlayerLoop, like a key press in UnityEngine.Input: that frame sees it as "down" (or "up"),
// later frames as held (or not).
using System.Collections.Generic;
using UnityEngine;

namespace StandIns.Devices
{
    internal sealed class DeviceButtons<TKey>
    {
        private sealed class State
        {
            public bool Held;
            public int DownFrame = -1;
            public int UpFrame = -1;
            public readonly List<(int frame, bool press)> Scheduled = new List<(int, bool)>();
        }

        private readonly Dictionary<TKey, State> states = new Dictionary<TKey, State>();
        private int lastFrame;

        /// <summary>Presses (or releases) the button, seen from the frame after the current one on.</summary>
        public void Schedule(TKey key, bool press, int framesAhead = 1)
        {
            lock (states)
            {
                Sync();
                if (!states.TryGetValue(key, out var s)) states[key] = s = new State();
                var frame = Time.frameCount + framesAhead;
                var at = s.Scheduled.FindIndex(e => e.frame > frame);
                s.Scheduled.Insert(at < 0 ? s.Scheduled.Count : at, (frame, press));
            }
        }

        /// <summary>Presses the button in the next frame and releases it in the one after.</summary>
        public void Click(TKey key)
        {
            Schedule(key, true, 1);
            Schedule(key, false, 2);
        }

        public bool Get(TKey key) => Current(key, out var s) && s.Held;

        public bool GetDown(TKey key) => Current(key, out var s) && s.DownFrame == Time.frameCount;

        public bool GetUp(TKey key) => Current(key, out var s) && s.UpFrame == Time.frameCount;

        private bool Current(TKey key, out State state)
        {
            lock (states)
            {
                Sync();
                if (!states.TryGetValue(key, out state)) return false;
                Apply(state);
                return true;
            }
        }

        /// <summary>A new loop (PlayerLoop.Reset sets the frame count back) forgets all button state.</summary>
        private void Sync()
        {
            var now = Time.frameCount;
            if (now < lastFrame) states.Clear();
            lastFrame = now;
        }

        private static void Apply(State s)
        {
            var now = Time.frameCount;
            while (s.Scheduled.Count > 0 && s.Scheduled[0].frame <= now)
            {
                var (frame, press) = s.Scheduled[0];
                s.Scheduled.RemoveAt(0);
                if (press && !s.Held)
                {
                    s.Held = true;
                    s.DownFrame = frame;
                }
                else if (!press && s.Held)
                {
                    s.Held = false;
                    s.UpFrame = frame;
                }
            }
        }
    }
}
