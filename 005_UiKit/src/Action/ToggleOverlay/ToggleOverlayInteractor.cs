/*
 * Filters the executed-action stream down to toggle-overlay actions and exposes them cast to that
 * type. The chain is built once in the constructor and returned to every caller.
 */
using System;
using Core.TourModules.ActionModule;
using Domain.UseCases.ActionCases;
using UniRx;

namespace UiKit.Action.ToggleOverlay
{
    /// <summary>
    /// The toggle-overlay actions that clicks on overlays run.
    /// </summary>
    public class ToggleOverlayInteractor : IToggleOverlayInteractor
    {
        private readonly IObservable<ActionToggleOverlay> toggles;

        public ToggleOverlayInteractor(ExecuteActionUseCase executeActionUseCase)
        {
            toggles = executeActionUseCase.ExecuteAsObservable()
                .Where(action => action.action is ActionToggleOverlay)
                .Select(action => (ActionToggleOverlay)action.action);
        }

        public IObservable<ActionToggleOverlay> ActionToggleAsObservable() => toggles;
    }
}
