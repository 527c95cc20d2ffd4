/*
 * Exposes the camera-box state as an observable property.
 */
using UiKit.Base;
using System;
using UnityEngine;

namespace UiKit.CamBox
{
    public interface ICamBoxInteractor
    {
        IObservable<CamBoxState> ObserveState { get; }
    }
}
