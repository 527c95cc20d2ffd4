using System;
using Domain.UseCases.CoreCases;
using UniRx;

namespace UiKit.Overlay.OverlayTooltip.UI
{
    /// <summary>
    /// The screen tooltip shown; a tour that starts or ends takes it away.
    /// </summary>
    public class OverlayTooltipUIInteractor : IOverlayTooltipUIInteractor
    {
        private readonly ReactiveProperty<UIStatus> status = new ReactiveProperty<UIStatus>(new UIStatus(null));

        public OverlayTooltipUIInteractor(GetLaunchedTour getLaunchedTour) =>
            getLaunchedTour.Observe().Subscribe(_ => status.Value = new UIStatus(null));

        public void ShowUITooltip(string text) => status.Value = new UIStatus(text);

        /// <summary>A hide of another text than the one shown comes late and is ignored.</summary>
        public void HideUITooltip(string text)
        {
            if (status.Value.Text == text) status.Value = new UIStatus(null);
        }

        public IObservable<UIStatus> TooltipUIAsObservable() => status;
    }
}
