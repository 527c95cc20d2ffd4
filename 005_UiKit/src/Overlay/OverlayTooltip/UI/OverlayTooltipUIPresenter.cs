/*
 * Defines the show and hide intents for the screen tooltip and a presenter that forwards them to
 * the interactor, while the interactor's tooltip stream becomes the presenter's state. Both
 * intents carry the tooltip text, so a hide can name the tooltip it concerns. The view only
 * dispatches intents and renders state; the interactor decides what text is current.
 */
using UiKit.Base;
using UniRx;

namespace UiKit.Overlay.OverlayTooltip.UI
{
    public abstract class OverlayTooltipUIIntent : IIntent
    {
        public class ShowUITooltip : OverlayTooltipUIIntent
        {
            public readonly string Tooltip;
            public ShowUITooltip(string tooltip) => Tooltip = tooltip;
        }

        public class HideUITooltip : OverlayTooltipUIIntent
        {
            public readonly string Tooltip;
            public HideUITooltip(string tooltip) => Tooltip = tooltip;
        }
    }

    /// <summary>The screen tooltip's text; null: none shown.</summary>
    public class UIStatus : IState
    {
        public readonly string Text;
        public UIStatus(string text) => Text = text;
    }

    /// <summary>
    /// The tooltip on the screen, for the overlay under the mouse.
    /// </summary>
    public class OverlayTooltipUIPresenter : Presenter<UIStatus, OverlayTooltipUIIntent, IOverlayTooltipUIInteractor>
    {
        public OverlayTooltipUIPresenter(IOverlayTooltipUIInteractor interactor) : base(interactor)
        {
        }

        protected override void Bind()
        {
            // Each UIStatus the interactor emits replaces the presenter's state, including one
            // with null text that hides the tooltip.
            interactor.TooltipUIAsObservable().Subscribe(SetState);
            // Intents are split by concrete type, so each kind reaches only its matching
            // interactor call.
            intents.OfType<OverlayTooltipUIIntent, OverlayTooltipUIIntent.ShowUITooltip>().Subscribe(intent => interactor.ShowUITooltip(intent.Tooltip));
            intents.OfType<OverlayTooltipUIIntent, OverlayTooltipUIIntent.HideUITooltip>().Subscribe(intent => interactor.HideUITooltip(intent.Tooltip));
        }
    }
}
