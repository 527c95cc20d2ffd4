using UnityEngine;

namespace App.Ui.VrUtils.DumbTransform{
    /// <summary>
    /// Helper component to inherit tranform from some other target transform
    /// Better than default unity parenting because does not attach unwanted meshes and transforms
    /// </summary>
    public abstract class DumbTransformAlignBase : MonoBehaviour {
        abstract protected Transform posTarget { get; }
        abstract protected Transform rotTarget { get; }
        abstract protected float forward { get; }

        protected virtual Transform self {
            get { return transform; }
        }

        /// <summary>
        /// Runs after Update, so targets moved during Update are already in place. E.g. posTarget
        /// (0,1,0), forward +z, offset 0.5 gives (0,1,0.5).
        /// </summary>
        void LateUpdate() {
            self.position =  posTarget.position + rotTarget.forward * forward;
            self.rotation = rotTarget.rotation;
        }
    }
}
