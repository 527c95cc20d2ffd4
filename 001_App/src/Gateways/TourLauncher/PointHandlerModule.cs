/*
 * From Bind on, copies each point the tour composition reports into a reactive property.
 * Subscribers get the current point first, with nulls filtered out, and Dispose stops the copying.
 */
using System;
using Core.TourBuilder;
using Core.TourModules;
using UniRx;

namespace App.Gateways.TourLauncher
{
    /// <summary>
    /// The points the spectator arrives at, the current one first.
    /// </summary>
    public class PointHandlerModule : ITourModule
    {
        private readonly ReactiveProperty<TourPoint> point = new ReactiveProperty<TourPoint>();
        private IDisposable subscription;

        public void Bind(ITourComposition composition) => subscription = composition.Point.Subscribe(p => point.Value = p);

        public IObservable<TourPoint> AsObservable() => point.Where(p => p != null);

        public void Dispose() => subscription?.Dispose();
    }
}
