/*
 * Turns tour actions into requests to launch another tour. It tracks the playing tour from the
 * launch status stream. For each tour action it builds an optional start point, publishes a
 * LaunchIntent through LauchTourAsObservable, then stops the launched tour.
 */
using Core.TourBuilder;
using Core.TourModules.ActionModule;
using Core.TourModules.RegularModule;
using Domain.Entities;
using Domain.UseCases.ActionCases;
using Domain.UseCases.CoreCases;
using Domain.UseCases.Playing;
using System;
using System.Linq;
using UiKit.Base;
using UniRx;
using UnityEngine;

namespace UiKit.Action
{
    public class ActionTourInteractor : IActionTourInteractor
    {
        private readonly StopTourUseCase stopLaunchedTour;
        private readonly Subject<LaunchIntent> lauchTourSubject = new Subject<LaunchIntent>();

        public IObservable<LaunchIntent> LauchTourAsObservable() => lauchTourSubject;

        private Core.ITourObject tourObject;

        public ActionTourInteractor(ExecuteActionUseCase executeActionUseCase, StopTourUseCase stopLaunchedTour, GetLaunchedTour getLaunchedTour)
        {
            this.stopLaunchedTour = stopLaunchedTour;

            getLaunchedTour.Observe()
                           .Subscribe(HandleTourStatus);
            executeActionUseCase.ExecuteAsObservable()
                .Where(action => action.action is ActionTour)
                .Select(action => action.action as ActionTour)
                .Subscribe(Execute);
        }

        private void HandleTourStatus(TourLaunchStatus status)
        {
            switch (status)
            {
                case TourLaunchStatus.Playing playing:
                    tourObject = playing.TourObject;
                    break;
                default:
                    tourObject = null;
                    break;
            }
        }

        private void Execute(ActionTour action)
        {
            IStartPoint startPoint;

            // keep_position counts only while a tour is playing, and it then wins over skybox. The
            // position comes from the current tour point and the rotation from the spectator of
            // RegularModule. The rotation falls back to identity when the module or its spectator
            // is missing.
            if (tourObject != null && action.keep_position)
            {
                var regularModule = tourObject.GetModule<RegularModule>();
                var rotation = (regularModule != null) && (regularModule.Spectator != null) ? regularModule.Spectator.transform.rotation : Quaternion.identity;
                startPoint = new StartPointKeepPosition(tourObject.CurrentTourPoint.Position, rotation);
            }
            else if (action.skybox != null)
                startPoint = new SkyboxPoint(action.skybox.Value, action.q.HasValue ? action.q.Value : Quaternion.identity);
            else
                startPoint = null;

            // The intent goes out before the stop, so subscribers to the Subject handle it while
            // the old tour is still the launched one.
            lauchTourSubject.OnNext(new LaunchIntent(action.id, startPoint));
            stopLaunchedTour.Execute();
        }
    }

    /// <summary>
    /// Immutable pair of the tour id to launch and its start point, which may be null.
    /// </summary>
    public class LaunchIntent
    {
        public readonly int id;
        public readonly IStartPoint startPoint;

        public LaunchIntent(int id, IStartPoint startPoint)
        {
            this.id = id;
            this.startPoint = startPoint;
        }
    }
}
