using System;
using Domain.Contracts;
using Domain.Entities;
using UniRx;
using UnityEngine;

namespace App.Gateways
{
    /// <summary>
    /// The status of the launched tour, which the launcher sets; observers get the current one
    /// first. It starts with nothing happening.
    /// </summary>
    public class TourLaunchStatusHolder : ITourLaunchStatusHolder
    {
        private readonly ReactiveProperty<TourLaunchStatus> status =
            new ReactiveProperty<TourLaunchStatus>(new TourLaunchStatus.NothingIsHappening());

        public TourLaunchStatus Get() => status.Value;

        public void Set(TourLaunchStatus value) => status.Value = value;

        public IObservable<TourLaunchStatus> Observe() => status;

        public void SetAsTrouble(TourLaunchStatus value)
        {
            Debug.LogWarning($"Tour launch: {value.GetType().Name}");
            status.Value = value;
        }
    }
}
