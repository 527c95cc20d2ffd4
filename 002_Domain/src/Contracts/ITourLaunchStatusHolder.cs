/*
 * Holder of the current tour launch status. Set records normal progress and SetAsTrouble records
 * failure states; both can be read back and observed.
 */
using System;
using Domain.Entities;

namespace Domain.Contracts
{
    public interface ITourLaunchStatusHolder
    {
        TourLaunchStatus Get();
        void Set(TourLaunchStatus value);
        IObservable<TourLaunchStatus> Observe();
        void SetAsTrouble(TourLaunchStatus value);
    }
}
