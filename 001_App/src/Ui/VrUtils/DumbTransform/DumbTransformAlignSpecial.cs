/*
 * Variant of DumbTransformAlignBase whose targets are the injected position and rotation markers.
 * Each LateUpdate it moves objectChanger rather than its own transform, placing it forwardValue
 * units along the rotation marker's forward axis. Injection must happen before the first
 * LateUpdate.
 */
using UiKit.Utils.DumbTransform;
using UiKit.Zenject;
using UnityEngine;
using Zenject;

namespace App.Ui.VrUtils.DumbTransform
{
    public class DumbTransformAlignSpecial : DumbTransformAlignBase, INeedInjectBeforeUse
    {
        [Inject] private DumbTransformAlignMarkerPosition markerPosition;
        [Inject] private DumbTransformAlignMarkerRotation markerRotation;
        [SerializeField] private float forwardValue;
        [SerializeField] private Transform objectChanger;
        protected override Transform posTarget => markerPosition.transform;
        protected override Transform rotTarget => markerRotation.transform;
        protected override float forward => forwardValue;
        protected override Transform self => objectChanger;
    }
}
