/*
 * Exposes a stream of toggle-overlay actions for the UI to react to.
 */
using Core.TourModules.ActionModule;
using UiKit.Base;
using System;

namespace UiKit.Action.ToggleOverlay
{
    public interface IToggleOverlayInteractor : IInteractor
    {
        IObservable<ActionToggleOverlay> ActionToggleAsObservable();
    }
}
