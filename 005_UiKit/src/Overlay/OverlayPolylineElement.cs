/*
 * Builds a polyline overlay from several parts. The line controller draws the coords, the mesh is
 * built from the same coords, an optional label reuses the text element, and optional arrows sit
 * at either end. The object takes the widget's position and rotation, and arrow positions are
 * worked out in world space from that same pose. Click dispatches the overlay's actions, if any,
 * with this object's position.
 */
using Core.Utils.TourMetaDataDeserializing;
using UiKit.Overlay.Mesh;
using UiKit.Zenject;
using UnityEngine;
using Zenject;
using static Core.TourModules.OverlayModule.Overlay;

namespace UiKit.Overlay
{
    public class OverlayPolylineElement : MonoBehaviour, IOverlayElement, INeedInjectBeforeUse
    {
        [SerializeField] private LineController lineController;
        [SerializeField] private OverlayTextElement textElement;
        [SerializeField] private ArrowController startArrow;
        [SerializeField] private ArrowController finishArrow;
        [SerializeField] private PointMesh mesh;
        [SerializeField] private Collider mainCollider;
        [Inject] private OverlayPresenter overlayPresenter;

        private OverlayPolylineWidget widget;
        private string[] actions;

        public string Tooltip { get; private set; }
        public GameObject GameObject => gameObject;

        public Collider Collider => mainCollider;

        public void SetInfo(Core.TourModules.OverlayModule.Overlay overlay, string lang)
        {
            widget = (OverlayPolylineWidget)overlay.widget;
            actions = overlay.actions;
            mesh.SetLayer(overlay.actions != null);
            if (overlay.actions == null) mesh.RemoveChangeClick();
            transform.position = widget.pos;
            transform.rotation = widget.q;
            if (overlay.tooltip.HasValue) Tooltip = overlay.tooltip.Value.GetForLocaleOrDefault(lang);
            // The line controller hides itself when coords has fewer than two points.
            lineController.SetInfo(widget);
            mesh.CreateMesh(widget.coords);
            if (widget.text != null)
            {
                textElement.gameObject.SetActive(true);
                textElement.SetInfo(widget.text, null, lang);
            }
            else
            {
                textElement.gameObject.SetActive(false);
            }
            // Each arrow needs two points. The start arrow sits on the first point and faces the
            // second, while the finish arrow sits on the last point and faces the one before it,
            // so both point inward along the line.
            if (widget.startArrow != null && widget.coords.Length >= 2)
            {
                startArrow.gameObject.SetActive(true);
                startArrow.Set(GetWorldPosition(widget.pos, widget.q, widget.coords[0]), GetWorldPosition(widget.pos, widget.q, widget.coords[1]), widget.startArrow);
            }
            else
            {
                startArrow.gameObject.SetActive(false);
            }
            if (widget.finishArrow != null && widget.coords.Length >= 2)
            {
                finishArrow.gameObject.SetActive(true);
                finishArrow.Set(GetWorldPosition(widget.pos, widget.q, widget.coords[widget.coords.Length - 1]), GetWorldPosition(widget.pos, widget.q, widget.coords[widget.coords.Length - 2]), widget.finishArrow);
            }
            else
            {
                finishArrow.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Converts a point from the widget's local frame to world space by rotating it, then
        /// translating it. For example, pos (1,0,0), a 90 degree turn about y and local (0,0,1)
        /// give (2,0,0).
        /// </summary>
        private Vector3 GetWorldPosition(Vector3 position, Quaternion rotation, Vector3 local)
        {
            return position + rotation * local;
        }

        public void Click()
        {
            if (actions != null) overlayPresenter.Dispatch(new OverlayIntent.Action(actions, transform.position));
        }
    }
}
