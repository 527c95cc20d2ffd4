using System;
using Core;
using Core.TourModules.ActionModule;
using Domain.Entities;
using Domain.UseCases.ActionCases;
using Domain.UseCases.CoreCases;
using UniRx;

namespace UiKit.Action.Sound
{
    /// <summary>
    /// The sound actions that clicks run, and the tour that is playing (null once none is). Other
    /// actions leave a sound playing.
    /// </summary>
    public class ActionSoundInteractor : IActionSoundInteractor
    {
        private readonly IObservable<ActionSound> sounds;
        private readonly IObservable<ITourObject> tours;

        public ActionSoundInteractor(ExecuteActionUseCase executeActionUseCase, GetLaunchedTour getLaunchedTour)
        {
            sounds = executeActionUseCase.ExecuteAsObservable()
                .Where(action => action.action is ActionSound)
                .Select(action => (ActionSound)action.action);
            tours = getLaunchedTour.Observe()
                .Where(status => status is TourLaunchStatus.Playing || status is TourLaunchStatus.NothingIsHappening)
                .Select(status => (status as TourLaunchStatus.Playing)?.TourObject);
        }

        public IObservable<ActionSound> ActionSoundAsObservable() => sounds;

        public IObservable<ITourObject> TourObjectAsObservable() => tours;
    }
}
