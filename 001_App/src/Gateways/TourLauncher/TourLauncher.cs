using System;
using Core;
using Domain.Contracts.Legacy;
using UniRx;
using UniRx.Async;
using UnityEngine;

namespace App.Gateways.TourLauncher
{
    /// <summary>
    /// The scene's tour launcher: it plays the current meta and tells when a tour starts or ends
    /// and when loading interrupts the view.
    /// </summary>
    public class TourLauncher : MonoBehaviour, ITourLauncherService, IInterruptionNotificator
    {
        private readonly ReactiveProperty<ITourObject> tour = new ReactiveProperty<ITourObject>();
        private readonly Subject<bool> interruptions = new Subject<bool>();

        /// <summary>
        /// The running tour, or null once it is stopped.
        /// </summary>
        public IObservable<ITourObject> OnTourChanged => tour;

        public IObservable<bool> InterruptionObservable => interruptions;

        public UniTask<ITourObject> Launch() => throw new NotSupportedException("The tour engine is not in the build yet.");

        public UniTask Stop()
        {
            tour.Value?.Dispose();
            tour.Value = null;
            return UniTask.CompletedTask;
        }
    }
}
