/*
 * Holds the current playing status in memory, starting as Stopped. Set stores the status and
 * notifies subscribers even when it is unchanged. The subject does not replay, so late subscribers
 * must call Get for the current value.
 */
using Domain.Contracts.Legacy;
using Domain.Entities;
using System;
using UniRx;

namespace App.Gateways
{
    public class TourStateObservableRepository : ITourStateObservableRepository
    {
        private TourPlayingStatus state;
        private Subject<TourPlayingStatus> stateChangedSubject;

        public IObservable<TourPlayingStatus> OnStateChanged => stateChangedSubject;
        public int TourId { get; set; }

        public TourStateObservableRepository()
        {
            state = TourPlayingStatus.Stopped;
            stateChangedSubject = new Subject<TourPlayingStatus>();
        }

        public TourPlayingStatus Get()
        {
            return state;
        }

        public void Set(TourPlayingStatus status)
        {
            state = status;
            stateChangedSubject.OnNext(status);
        }
    }
}
