/*
 * Builds a clickable ellipse overlay from overlay data. The ellipse line computes the outline
 * points from the widget's radii and border, the same points feed the fill mesh, and the object
 * takes the widget's position and rotation. Overlays without actions get a non-interactive mesh
 * layer and lose the mesh's click color change. A click with actions dispatches them to the
 * presenter with this object's position, and mouse and VR highlighting passes straight to the
 * mesh.
 */
using Core.Utils.TourMetaDataDeserializing;
using UiKit.Overlay.Action;
using UiKit.Overlay.Ellipse;
using UiKit.Overlay.Mesh;
using UiKit.Zenject;
using UnityEngine;
using Zenject;

namespace UiKit.Overlay
{
    public class OverlayEllipseElement : MonoBehaviour, IOverlayElement, IChangeActiveMouse, IChangeActiveWorld, INeedInjectBeforeUse
    {
        [SerializeField] private EllipseLine ellipseLine;
        [SerializeField] private PointMesh mesh;
        [SerializeField] private Collider mainCollider;
        [Inject] private OverlayPresenter overlayPresenter;

        private string[] actions;
        private Core.TourModules.OverlayModule.Overlay.OverlayEllipseWidget widget;

        public string Tooltip { get; private set; }
        public GameObject GameObject => gameObject;

        public Collider Collider => mainCollider;

        public void SetInfo(Core.TourModules.OverlayModule.Overlay overlay, string lang)
        {
            // The cast expects the overlay to carry an ellipse widget; any other widget type
            // throws InvalidCastException.
            widget = (Core.TourModules.OverlayModule.Overlay.OverlayEllipseWidget)overlay.widget;
            actions = overlay.actions;
            mesh.SetLayer(overlay.actions != null);
            if (overlay.actions == null) mesh.RemoveChangeClick();
            Vector3[] points = ellipseLine.UpdateEllipse(widget.radiuses, widget.border.width, widget.border.color);
            transform.position = widget.pos;
            transform.rotation = widget.q;
            if (overlay.tooltip.HasValue) Tooltip = overlay.tooltip.Value.GetForLocaleOrDefault(lang);
            mesh.CreateMesh(points, widget.fill, widget.fillHover);
        }

        public void Click()
        {
            if (actions != null) overlayPresenter.Dispatch(new OverlayIntent.Action(actions, transform.position));
        }

        public void SetActiveColorTV(bool active)
        {
            mesh.SetActiveColorTV(active);
        }

        public void SetActiveColorVR(bool active)
        {
            mesh.SetActiveColorVR(active);
        }
    }
}
