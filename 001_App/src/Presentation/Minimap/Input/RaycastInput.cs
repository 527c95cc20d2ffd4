/*
 * Turns pointer-downs on a minimap placed in world space into click positions relative to the
 * image. It projects the raycast hit onto the image's right and up axes and divides by sizeDelta
 * times canvasScale. The results are pushed into the Click stream.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace App.Presentation.Minimap.Input
{
    public class RaycastInput : MonoBehaviour, IMinimapInput
    {
        [SerializeField] private ObservablePointerDownTrigger trigger;
        [SerializeField] private Transform minimapImageTransform;
        [SerializeField] private float canvasScale;

        private readonly Subject<Vector2> click = new Subject<Vector2>();
        public IObservable<Vector2> Click => click;

        private Vector2 GetLocalClickPosition(Vector3 position3D)
        {
            // The offset is measured from the transform position, so (0, 0) is wherever the
            // image's pivot sits.
            var p = position3D - minimapImageTransform.position;
            var x = Vector3.Dot(p, minimapImageTransform.right);
            var y = Vector3.Dot(p, minimapImageTransform.up);
            return new Vector2(x, y);
        }

        private Vector2 NormalizeLocal(Vector2 localClick) { return localClick / NormalizeVector2Factor; }

        /// <summary>
        /// With sizeDelta (200, 100) and canvasScale 0.01, the factor is (2, 1). A hit one unit to
        /// the right of the image position then gives x = 0.5.
        /// </summary>
        private Vector2 NormalizeVector2Factor => ((RectTransform)minimapImageTransform).sizeDelta * canvasScale;

        private void Start()
        {
            // The subscription lives as long as this component, because AddTo(this) disposes it on
            // destroy.
            trigger
                .OnPointerDownAsObservable()
                .Select(data => NormalizeLocal(GetLocalClickPosition(data.pointerPressRaycast.worldPosition)))
                .Subscribe(click)
                .AddTo(this);
        }
    }
}
