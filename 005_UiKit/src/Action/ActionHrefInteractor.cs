/*
 * Opens the URL of each href action through Application.OpenURL, in the absolute form of its Uri.
 * It keeps no state and picks its actions from the shared action stream by type.
 */
using Core.TourModules.ActionModule;
using Domain.UseCases.ActionCases;
using System;
using System.Linq;
using UiKit.Base;
using UniRx;
using UnityEngine;

namespace UiKit.Action
{
    public class ActionHrefInteractor : IActionHrefInteractor
    {
        public ActionHrefInteractor(ExecuteActionUseCase executeActionUseCase)
        {
            executeActionUseCase.ExecuteAsObservable()
                .Where(action => action.action is ActionHref)
                .Select(action => action.action as ActionHref)
                .Subscribe(Execute);
        }

        private void Execute(ActionHref action)
        {
            Application.OpenURL(action.url.AbsoluteUri);
        }


    }

}
