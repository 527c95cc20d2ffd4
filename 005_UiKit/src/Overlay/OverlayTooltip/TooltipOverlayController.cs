/*
 * Routes hover events from a screen mouse and from a world-space pointer to two tooltip presenters
 * and to highlight setters on one serialized element. The element is cast to each optional
 * interface on every access, and a missing interface or an empty tooltip just skips that step. The
 * presenters are filled by Zenject, so the handlers need injection to have run first. Two flags
 * record which source is hovering, so one source leaving does not clear a TV highlight the other
 * still holds.
 */
using UiKit.Highlighting;
using UiKit.Overlay.OverlayTooltip.UI;
using UiKit.Zenject;
using UiKit.Overlay.OverlayTooltip.World;
using UnityEngine;
using UiKit.Overlay.Action;
using UiKit.WorldHighlighting;
using Zenject;

namespace UiKit.Overlay.OverlayTooltip
{

    public class TooltipOverlayController : MonoBehaviour, IHighlightingObject, IWorldHighlightingObject, INeedInjectBeforeUse
    {

        [SerializeField]
        private MonoBehaviour overlayElement;
        /// <summary>
        /// Null when the element does not implement IOverlayElement; null and empty both suppress
        /// every tooltip dispatch below.
        /// </summary>
        private string tooltip => (overlayElement as IOverlayElement)?.Tooltip;
        private IChangeActiveMouse changeActiveMouse => overlayElement as IChangeActiveMouse;
        private IChangeActiveWorld changeActiveWorld => overlayElement as IChangeActiveWorld;

        [Inject]
        private OverlayTooltipUIPresenter tooltipUIPresenter;

        [Inject]
        private OverlayTooltipWorldPresenter tooltipWorldPresenter;

        /// <summary>
        /// tvActive tracks mouse hover and vrActive tracks world pointer hover; each exit handler
        /// reads the other source's flag.
        /// </summary>
        private bool tvActive = false;
        private bool vrActive = false;

        public void OnMouseEnter()
        {
            tvActive = true;
            if (!string.IsNullOrEmpty(tooltip))
                tooltipUIPresenter.Dispatch(new OverlayTooltipUIIntent.ShowUITooltip(tooltip));
            if (changeActiveMouse != null)
                changeActiveMouse.SetActiveColorTV(true);
        }

        public void OnMouseExit()
        {
            tvActive = false;
            if (!string.IsNullOrEmpty(tooltip))
                tooltipUIPresenter.Dispatch(new OverlayTooltipUIIntent.HideUITooltip(tooltip));
            // Pointer enter also turns the TV highlight on, so it stays lit while the world
            // pointer still hovers.
            if (changeActiveMouse != null && !vrActive)
                changeActiveMouse.SetActiveColorTV(false);
        }

        public void OnMouseStay()
        {
        }

        public void OnPointerEnter(Vector3 position, Vector3 normal)
        {
            vrActive = true;
            if (!string.IsNullOrEmpty(tooltip))
                tooltipWorldPresenter.Dispatch(new OverlayTooltipWorldIntent.ShowWorldTooltip(tooltip, position, normal));
            // Both highlights show while the world pointer hovers, not only the VR one.
            if (changeActiveMouse != null)
                changeActiveMouse.SetActiveColorTV(true);

            if (changeActiveWorld != null)
                changeActiveWorld.SetActiveColorVR(true);
        }

        public void OnPointerExit()
        {
            vrActive = false;
            if (!string.IsNullOrEmpty(tooltip))
                tooltipWorldPresenter.Dispatch(new OverlayTooltipWorldIntent.HideWorldTooltip(tooltip));
            if (changeActiveWorld != null)
                changeActiveWorld.SetActiveColorVR(false);
            // The TV highlight that the pointer turned on stays while the mouse still hovers.
            if (!tvActive && changeActiveMouse != null)
                changeActiveMouse.SetActiveColorTV(false);
        }

        public void OnPointerStay(Vector3 position, Vector3 normal)
        {
            // Re-sends the show intent on every stay event with the latest hit position and
            // normal, so the world tooltip follows the pointer.
            if (!string.IsNullOrEmpty(tooltip))
                tooltipWorldPresenter.Dispatch(new OverlayTooltipWorldIntent.ShowWorldTooltip(tooltip, position, normal));
        }
    }
}
