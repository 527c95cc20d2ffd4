using UnityEngine;

namespace Core.Utils
{
    /// <summary>
    /// The tour meta has z up, Unity has y up. Turning x around and swapping y and z is a rotation
    /// of the axes, so a quaternion's vector part maps like a point; the map is its own inverse.
    /// For example a quarter turn about the meta's z becomes a quarter turn about Unity's y.
    /// </summary>
    public static class ToUnitySpaceConverter
    {
        public static Vector3 Vector3(float x, float y, float z) => new Vector3(-x, z, y);

        public static Quaternion Quaternion(float x, float y, float z, float w) => new Quaternion(-x, z, y, w);
    }
}
