/*
 * Supplies the popup to show with its world position. A null popup means hide.
 */
using Core.TourModules.ActionModule;
using UiKit.Base;
using System;
using UnityEngine;

namespace UiKit.Action.Popup
{
    public interface IActionPopupInteractor : IInteractor
    {
        IObservable<(ActionPopup, Vector3)> ActionPopupAsObservable();
    }
}
