/*
 * Builds a clickable polygon overlay. The widget's coords feed both an optional closed border line
 * and the fill mesh, which also takes the widget's faces, and the object takes the widget's
 * position and rotation. Without actions the mesh gets the non-interactive layer, drops its click
 * color change, and Click does nothing. With actions, Click dispatches them with this object's
 * position, and mouse and VR highlight calls pass straight to the mesh.
 */
using Core.Utils.TourMetaDataDeserializing;
using UiKit.Overlay.Action;
using UiKit.Overlay.Mesh;
using UiKit.Zenject;
using UnityEngine;
using Zenject;

namespace UiKit.Overlay
{
    public class OverlayPolygonElement : MonoBehaviour, IOverlayElement, IChangeActiveMouse, IChangeActiveWorld, INeedInjectBeforeUse
    {
        [SerializeField] private LineController lineController;
        [SerializeField] private PointMesh mesh;
        [SerializeField] private Collider mainCollider;
        [Inject] private OverlayPresenter overlayPresenter;

        private string[] actions;
        private Core.TourModules.OverlayModule.Overlay.OverlayPolygonWidget widget;

        public string Tooltip { get; private set; }
        public GameObject GameObject => gameObject;

        public Collider Collider => mainCollider;

        public void SetInfo(Core.TourModules.OverlayModule.Overlay overlay, string lang)
        {
            // The cast expects a polygon widget; any other widget type throws
            // InvalidCastException.
            widget = (Core.TourModules.OverlayModule.Overlay.OverlayPolygonWidget)overlay.widget;
            actions = overlay.actions;
            mesh.SetLayer(overlay.actions != null);
            if (overlay.actions == null) mesh.RemoveChangeClick();
            // Without a border the line controller is not touched, so it keeps whatever state it
            // already had rather than being hidden.
            if (widget.border != null)
                lineController.SetInfo(widget.coords, true, widget.border.color, widget.border.width);
            mesh.CreateMesh(widget.coords, widget.fill, widget.fillHover, widget.faces);
            transform.position = widget.pos;
            transform.rotation = widget.q;
            if (overlay.tooltip.HasValue) Tooltip = overlay.tooltip.Value.GetForLocaleOrDefault(lang);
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
