// Stand-in for UnityEngine.Time: game time advanced by the PlayerLoop one frame at a time.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        private static readonly Stopwatch sinceStartup = Stopwatch.StartNew();

        public static float deltaTime { get; private set; }

        public static float time { get; private set; }

        /// <summary>
        /// With no timeScale in this stub, this always equals time; Unity's unscaled time differs
        /// once timeScale is not 1.
        /// </summary>
        public static float unscaledTime => time;

        public static int frameCount { get; private set; }

        public static float realtimeSinceStartup => (float)sinceStartup.Elapsed.TotalSeconds;

        internal static void Advance(float dt)
        {
            deltaTime = dt;
            time += dt;
            frameCount++;
        }

        internal static void Reset()
        {
            deltaTime = 0;
            time = 0;
            frameCount = 0;
        }
    }
}
