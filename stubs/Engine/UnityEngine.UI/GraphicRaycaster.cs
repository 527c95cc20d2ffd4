// Stand-in for UnityEngine.UI.GraphicRaycaster: hits the active graphics (raycastTarget on) of its
// canvas whose rect contains the screen point, the last drawn first.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        public enum BlockingObjects
        {
            None,
            TwoD,
            ThreeD,
            All
        }

        [SerializeField] private bool m_IgnoreReversedGraphics = true;
        [SerializeField] private BlockingObjects m_BlockingObjects = BlockingObjects.None;

        public bool ignoreReversedGraphics { get => m_IgnoreReversedGraphics; set => m_IgnoreReversedGraphics = value; }
        public BlockingObjects blockingObjects { get => m_BlockingObjects; set => m_BlockingObjects = value; }

        private Canvas Canvas => GetComponent<Canvas>();

        public override Camera eventCamera => Canvas != null ? Canvas.EventCamera : null;

        /// <summary>Overlay canvases come before camera ones, then by sorting order.</summary>
        public override int sortOrderPriority
        {
            get
            {
                var c = Canvas;
                return c != null && c.rootCanvas.renderMode == RenderMode.ScreenSpaceOverlay ? c.sortingOrder : int.MinValue;
            }
        }

        public override int renderOrderPriority => Canvas != null ? Canvas.sortingOrder : int.MinValue;

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var canvas = Canvas;
            if (canvas == null) return;
            var cam = eventCamera;
            var graphics = canvas.GetComponentsInChildren<Graphic>();
            for (var i = 0; i < graphics.Length; i++)
            {
                var g = graphics[i];
                if (!g.raycastTarget || !g.isActiveAndEnabled || g.rectTransform == null) continue;
                if (g.GetComponentInParent<Canvas>() != canvas && g.GetComponentInParent<GraphicRaycaster>() != this) continue;
                if (!RectTransformUtility.ScreenPointToWorldPointInRectangle(g.rectTransform, eventData.position, cam, out var world)) continue;
                var local = g.rectTransform.InverseTransformPoint(world);
                if (!g.rectTransform.rect.Contains((Vector2)local) || !g.Raycast(eventData.position, cam)) continue;
                var forward = g.transform.rotation * Vector3.forward;
                if (m_IgnoreReversedGraphics && cam != null && Vector3.Dot(cam.transform.forward, forward) <= 0f) continue;
                resultAppendList.Add(new RaycastResult
                {
                    gameObject = g.gameObject,
                    module = this,
                    distance = cam == null ? 0f : Vector3.Dot(world - cam.transform.position, cam.transform.forward),
                    depth = i,
                    sortingOrder = canvas.sortingOrder,
                    worldPosition = world,
                    worldNormal = -forward,
                    screenPosition = eventData.position,
                    index = resultAppendList.Count
                });
            }
        }
    }
}
