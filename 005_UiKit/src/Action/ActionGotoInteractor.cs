/*
 * Moves the view in the playing tour to another point when a goto action runs. The launch status
 * stream keeps tourObject set only while a tour is Playing. Each goto action then pushes a
 * TimePoint into that tour's TargetPoint.
 */
using Core;
using Core.TourBuilder;
using Core.TourModules.ActionModule;
using Domain.Entities;
using Domain.UseCases.ActionCases;
using Domain.UseCases.CoreCases;
using System.Linq;
using UiKit.Base;
using UniRx;
using UnityEngine;

namespace UiKit.Action
{
    public class ActionGotoInteractor : IActionGotoInteractor
    {
        private ITourObject tourObject;

        public ActionGotoInteractor(ExecuteActionUseCase executeActionUseCase, GetLaunchedTour getLaunchedTour)
        {
            getLaunchedTour.Observe()
               .Subscribe(HandleTourStatus);

            executeActionUseCase.ExecuteAsObservable()
                .Where(action => action.action is ActionGoto)
                .Select(action => action.action as ActionGoto)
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

        private void Execute(ActionGoto action)
        {
            // Goto actions that arrive while no tour is playing are dropped.
            if (tourObject == null)
                return;

            // An absolute skybox wins over skybox_offset, and an action with neither does nothing.
            if (action.skybox != null)
            {
                // The duration is divided by 1000, so 1500 becomes 1.5.
                tourObject.TargetPoint.OnNext(new TimePoint(action.skybox.Value, action.q, action.duration / 1000f));
            }
            else if(action.skybox_offset != null)
            {
                // The target is relative to the current point: at point Id 7, an offset of -2
                // targets 5.
                tourObject.TargetPoint.OnNext(new TimePoint(tourObject.CurrentTourPoint.Id + action.skybox_offset.Value, action.q, action.duration / 1000f));
            }
        }
    }
}
