/*
 * Schedule returns an observable of (badge, resolution) pairs; Ok takes no arguments and Retry
 * takes the same pair.
 */
using System;
using Domain.Entities;

namespace Domain.Contracts
{
    public interface IScheduleSystem
    {
        IObservable<(TourBadge badge, int resolution)> Schedule(TourBadge badge, int resolution);
        void Ok();
        void Retry(TourBadge badge, int resolution);
    }
}
