/*
 * Reports whether the running tour is in dollhouse view. It watches launch status and keeps the
 * playing tour's DollhouseModule in a BehaviorSubject, or null when idle.
 * IsInDollhouseAsObservable switches to that module's own observable, or to a constant false while
 * no module is held.
 */
using System;
using Core.TourModules.DollhouseModule;
using Domain.Entities;
using Domain.UseCases.CoreCases;
using UniRx;

namespace Domain.UseCases
{
    public class DollhouseUseCase
    {
        /// <summary>
        /// Starting at null makes new subscribers receive false at once.
        /// </summary>
        readonly BehaviorSubject<DollhouseModule> dollmodule = new BehaviorSubject<DollhouseModule>(null);

        public DollhouseUseCase(GetLaunchedTour getLaunchedTour)
        {
            getLaunchedTour.Observe().Subscribe(HandleTourStatus);
        }

        private void HandleTourStatus(TourLaunchStatus status)
        {
            // States other than Playing and NothingIsHappening leave the held module unchanged, so
            // during Stopping the old module is still reported.
            switch (status)
            {
                case TourLaunchStatus.Playing playing:
                    HandlePlayingTourStatus(playing);

                    break;
                case TourLaunchStatus.NothingIsHappening _:
                    HandleStoppingTourStatus();

                    break;
            }
        }

        private void HandleStoppingTourStatus()
        {
            dollmodule.OnNext(null);
        }

        private void HandlePlayingTourStatus(TourLaunchStatus.Playing playing)
        {
            var tourObject = playing.TourObject;

            // A null tour object or a missing module both store null, which reads as false.
            dollmodule.OnNext(tourObject?.GetModule<DollhouseModule>());
        }

        public IObservable<bool> IsInDollhouseAsObservable()
        {
            // Switch drops the subscription to the previous module's observable whenever a new
            // module or null arrives.
            return dollmodule
                .Select(value =>
                    value == null
                        ? Observable.Return(false)
                        : value.IsInDollhouseAsObservable)
                .Switch();
        }
    }
}
