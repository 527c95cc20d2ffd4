/*
 * Turns executed actions into a stream of popup requests. A popup action is forwarded with its
 * position. Any other action forwards a null popup at the origin, which the popup state turns into
 * a hidden popup.
 */
using System;
using Core.TourModules.ActionModule;
using Domain.UseCases.ActionCases;
using UniRx;
using UnityEngine;
using Zenject;

namespace UiKit.Action.Popup
{
    public class ActionPopupInteractor : IActionPopupInteractor
    {
        /// <summary>
        /// A plain Subject keeps no value, so subscribers only see actions executed after they
        /// subscribe.
        /// </summary>
        private readonly Subject<(ActionPopup, Vector3)> actionPopupSubject =
            new Subject<(ActionPopup, Vector3)>();
        public ActionPopupInteractor(ExecuteActionUseCase executeActionUseCase)
        {
            executeActionUseCase
                .ExecuteAsObservable()
                .Where(action => action.Item1 is ActionPopup)
                .Select(action => ((action.Item1 as ActionPopup), action.Item2))
                .Subscribe(action => { actionPopupSubject.OnNext(action); });

            // A second subscription to the same stream lets a non-popup action dismiss an open
            // popup, so only a popup from the latest action stays up.
            executeActionUseCase
                .ExecuteAsObservable()
                .Where(action => !(action.Item1 is ActionPopup))
                .Subscribe(action => { actionPopupSubject.OnNext((null, Vector3.zero)); });
        }

        public IObservable<(ActionPopup, Vector3)> ActionPopupAsObservable()
        {
            return actionPopupSubject;
        }
    }
}
