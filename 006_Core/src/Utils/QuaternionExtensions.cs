using UnityEngine;

namespace Core.Utils
{
    public static class QuaternionExtensions
    {
        /// <summary>
        /// The rotation matrix of the quaternion.
        /// </summary>
        public static Matrix4x4 QuaternionToMatrix(this Quaternion quaternion) => Matrix4x4.Rotate(quaternion);
    }
}
