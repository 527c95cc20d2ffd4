/*
 * Streams video requests as a string plus a world position, and the current tour object.
 */
using System;
using Core;
using UiKit.Base;
using UnityEngine;

namespace UiKit.Action.Video
{
    public interface IActionVideoInteractor : IInteractor
    {
        IObservable<(string, Vector3)> ActionVideoAsObservable();
        IObservable<ITourObject> TourObjectAsObservable();
    }
}
