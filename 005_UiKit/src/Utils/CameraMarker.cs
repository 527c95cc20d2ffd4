using UnityEngine;

namespace UiKit.Utils
{
    /// <summary>
    /// Marks the camera the user looks through, on the monitor or in the headset.
    /// </summary>
    public class CameraMarker : MonoBehaviour
    {
        public Camera Camera => GetComponent<Camera>();

        public Transform CentralEyePosition => transform;
    }
}
