/*
 * Each frame after all Update calls, places this object at posTarget's position pushed forward
 * units along rotTraget's forward axis, and copies rotTraget's rotation.
 */
using UnityEngine;

namespace App
{
    public class DumbTransformAlign : MonoBehaviour
    {
        [SerializeField] private Transform posTarget;
        [SerializeField] private Transform rotTraget;
        public float forward;
        private Transform self;

        void Awake()
        {
            this.self = transform;
        }

        void LateUpdate()
        {
            self.position = posTarget.position + rotTraget.forward * forward;
            self.rotation = rotTraget.rotation;
        }
    }
}
