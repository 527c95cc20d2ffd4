using System;
using Domain.UseCases.CoreCases;
using UniRx;
using UnityEngine;

namespace UiKit.Overlay.OverlayTooltip.World
{
    /// <summary>
    /// The tooltip shown in the scene; a tour that starts or ends takes it away.
    /// </summary>
    public class OverlayTooltipWorldInteractor : IOverlayTooltipWorldInteractor
    {
        private static readonly WorldStatus None = new WorldStatus(null, Vector3.zero, Vector3.zero);
        private readonly ReactiveProperty<WorldStatus> status = new ReactiveProperty<WorldStatus>(None);

        public OverlayTooltipWorldInteractor(GetLaunchedTour getLaunchedTour) =>
            getLaunchedTour.Observe().Subscribe(_ => status.Value = None);

        public void ShowWorldTooltip(string text, Vector3 position, Vector3 normal) => status.Value = new WorldStatus(text, position, normal);

        /// <summary>A hide of another text than the one shown comes late and is ignored.</summary>
        public void HideWorldTooltip(string text)
        {
            if (status.Value.Text == text) status.Value = None;
        }

        public IObservable<WorldStatus> TooltipWorldAsObservable() => status;
    }
}
