/*
 * Turns this object each frame so its forward axis points away from the target, with world up kept
 * as up.
 */
using UnityEngine;

namespace App.Gateways.VrStuff
{
    public class Billboard : MonoBehaviour
    {
        public Transform target;

        private Transform self;

        private void Awake()
        {
            self = transform;
        }

        private void LateUpdate()
        {
            if (target == null)
                return;

            // LateUpdate runs after movement updates, so the rotation uses this frame's final
            // positions.
            self.rotation = Quaternion.LookRotation(self.position - target.position, Vector3.up);
        }
    }
}
