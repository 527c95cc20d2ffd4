/*
 * Variant of DumbTransformAlignBase configured in the inspector: the position target, the rotation
 * target and the forward offset all come from serialized fields.
 */
using UnityEngine;

namespace App.Ui.VrUtils.DumbTransform {
    
    public class DumbTransformAlign : DumbTransformAlignBase {
        [SerializeField] private Transform positionTarget;
        [SerializeField] private Transform rotationTarget;
        [SerializeField] private float forwardValue;

        protected override Transform posTarget => positionTarget;
        protected override Transform rotTarget => rotationTarget;
        protected override float forward => forwardValue;
    }
}
