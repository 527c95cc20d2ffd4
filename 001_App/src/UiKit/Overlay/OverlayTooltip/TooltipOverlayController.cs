/*
 * Maps mouse hover and VR pointer events on an object to tooltips and highlight colors. The
 * serialized overlayElement is cast on every access to the tooltip, mouse-color and world-color
 * interfaces, and any interface it lacks simply skips those steps. Mouse events drive the UI
 * tooltip presenter and pointer events drive the world tooltip presenter. Two flags record which
 * input is hovering, so the TV color is cleared only when neither is.
 */
using UiKit.Highlighting;
using UiKit.Overlay.Action;
using UiKit.Overlay.OverlayTooltip.UI;
using UiKit.Overlay.OverlayTooltip.World;
using UiKit.WorldHighlighting;
using UiKit.Zenject;
using UnityEngine;
using Zenject;

namespace UiKit.Overlay.OverlayTooltip
{
    public class TooltipOverlayController : MonoBehaviour, IHighlightingObject, IWorldHighlightingObject, INeedInjectBeforeUse
    {
        /// <summary>
        /// Unless this implements IOverlayElement, tooltip is null and no tooltip intents are sent.
        /// </summary>
        [SerializeField] private MonoBehaviour overlayElement;

        [Inject] private OverlayTooltipUIPresenter tooltipUIPresenter;
        [Inject] private OverlayTooltipWorldPresenter tooltipWorldPresenter;

        /// <summary>
        /// Re-evaluated on every read, so a tooltip that changes on the element is picked up by the
        /// next event.
        /// </summary>
        private string tooltip => (overlayElement as IOverlayElement)?.Tooltip;

        private IChangeActiveMouse changeActiveMouse => overlayElement as IChangeActiveMouse;
        private IChangeActiveWorld changeActiveWorld => overlayElement as IChangeActiveWorld;
        private bool tvActive;
        private bool vrActive;

        public void OnMouseEnter()
        {
            tvActive = true;
            if (!string.IsNullOrEmpty(tooltip))
                tooltipUIPresenter.Dispatch(new OverlayTooltipUIIntent.ShowUITooltip(tooltip));
            changeActiveMouse?.SetActiveColorTV(true);
        }

        public void OnMouseExit()
        {
            tvActive = false;
            // The UI tooltip is hidden even while the VR pointer still hovers, since only the
            // color depends on vrActive.
            if (!string.IsNullOrEmpty(tooltip))
                tooltipUIPresenter.Dispatch(new OverlayTooltipUIIntent.HideUITooltip(tooltip));
            if (!vrActive )
            changeActiveMouse?.SetActiveColorTV(false);
        }

        public void OnMouseStay()
        {
        }

        public void OnPointerEnter(Vector3 position, Vector3 normal)
        {
            vrActive = true;
            if (!string.IsNullOrEmpty(tooltip))
                tooltipWorldPresenter.Dispatch(new OverlayTooltipWorldIntent.ShowWorldTooltip(tooltip, position, normal));
            // VR hover also lights the TV color, which is why OnPointerExit turns it off only when
            // tvActive is false.
            changeActiveMouse?.SetActiveColorTV(true);  
            changeActiveWorld?.SetActiveColorVR(true); 
        }

        public void OnPointerExit()
        {
            vrActive = false;

            if (!string.IsNullOrEmpty(tooltip))
                tooltipWorldPresenter.Dispatch(new OverlayTooltipWorldIntent.HideWorldTooltip(tooltip));
            
            // The VR color has no second source, so it is cleared at once.
            changeActiveWorld?.SetActiveColorVR(false);
            if (!tvActive)
            changeActiveMouse?.SetActiveColorTV(false);
        }

        public void OnPointerStay(Vector3 position, Vector3 normal)
        {
            // Dispatches the show intent again on each stay event with the current hit position
            // and normal.
            if (!string.IsNullOrEmpty(tooltip))
                tooltipWorldPresenter.Dispatch(new OverlayTooltipWorldIntent.ShowWorldTooltip(tooltip, position, normal));
        }
    }
}
