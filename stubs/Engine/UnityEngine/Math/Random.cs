// Stand-in for UnityEngine.Random: a seeded pseudo-random source in Unity's ranges.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random source = new System.Random();

        /// <summary>A float in [min, max] (both ends included, as in Unity).</summary>
        public static float Range(float min, float max) => min + (float)source.NextDouble() * (max - min);

        /// <summary>An int in [min, max) (max excluded); min when max &lt;= min.</summary>
        public static int Range(int min, int max) => max <= min ? min : source.Next(min, max);
    }
}
