/*
 * Holds a TourPlayingStatus for a settable tour id, with Get, Set and an observable of changes.
 */
using System;
using Domain.Entities;

namespace Domain.Contracts.Legacy
{
    public interface ITourStateObservableRepository
    {
        int TourId { get; set; }
        TourPlayingStatus Get();
        void Set(TourPlayingStatus status);
        IObservable<TourPlayingStatus> OnStateChanged { get; }
    }
}
