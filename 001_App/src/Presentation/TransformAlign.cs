/*
 * Each LateUpdate puts this object forward units ahead of target along its forward axis, with
 * target's rotation; forward 2, target at origin facing +Z, gives (0, 0, 2).
 */
using UnityEngine;

namespace App.Presentation
{
    public class TransformAlign : MonoBehaviour
    {
        [SerializeField]
        private Transform target;
        private Transform self;

        public float forward;
        
        private void Awake()
        {
            self = transform;
        }

        private void LateUpdate()
        {
            self.position = target.position + (target.forward * forward);
            self.rotation = target.rotation;
        }
    }
}
