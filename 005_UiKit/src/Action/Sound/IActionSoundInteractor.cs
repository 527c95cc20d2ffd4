/*
 * Streams sound actions and the current tour object, whose audio module the sound view joins.
 */
using Core;
using Core.TourModules.ActionModule;
using UiKit.Base;

namespace UiKit.Action.Sound
{
    using System;

    public interface IActionSoundInteractor : IInteractor
    {
        IObservable<ActionSound> ActionSoundAsObservable();
        IObservable<ITourObject> TourObjectAsObservable();
    }
}
