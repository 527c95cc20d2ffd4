/*
 * Holds a tour id and its playing status, pushing each status change to observers through
 * OnStateChanged.
 */
using System;
using Domain.Entities;

namespace Domain.Contracts
{
  public interface ITourStateObservableRepository
  {
    int TourId { get; set; }
    TourPlayingStatus Get();
    void Set(TourPlayingStatus status);
    IObservable<TourPlayingStatus> OnStateChanged { get; }
  }
}
