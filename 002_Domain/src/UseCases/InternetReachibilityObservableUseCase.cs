/*
 * Reads Unity's internet reachability once per frame and emits only when the value changes.
 * Subscribers therefore see the first value, then each transition.
 */
using System;
using UnityEngine;
using System.Linq;
using UniRx;

namespace Domain.UseCases
{
    public static class InternetReachibilityObservableUseCase
    {
        public static IObservable<NetworkReachability> Execute()
        {
            return
                Observable.EveryUpdate()
                    .Select(l => Application.internetReachability)
                    .DistinctUntilChanged();
        }
    }
}
