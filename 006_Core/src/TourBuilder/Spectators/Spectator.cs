using UnityEngine;

namespace Core.TourBuilder.Spectators
{
    /// <summary>
    /// The one who looks at the tour: where the cameras are and which way they look.
    /// </summary>
    public class Spectator : MonoBehaviour
    {
        public Vector3 Position => transform.position;

        public Quaternion Rotation => transform.rotation;
    }
}
