/*
 * Places, aims and styles one arrow mesh: it moves to a world point, turns its forward axis toward
 * a second point, scales from the style's diameter and height, and tints its material.
 */
using UnityEngine;
using static Core.TourModules.OverlayModule.Overlay;

namespace UiKit.Overlay
{
    public class ArrowController : MonoBehaviour
    {
        [SerializeField] private Transform arrow;
        [SerializeField] private MeshRenderer meshRenderer;

        public void Set(Vector3 position, Vector3 lookAt, OverlayPolylineWidget.Arrow style)
        {
            arrow.position = position;
            arrow.rotation = Quaternion.LookRotation(lookAt - position);
            arrow.localScale = new Vector3(style.diameter, style.diameter, style.height);
            meshRenderer.material.color = style.color;
        }
    }
}
