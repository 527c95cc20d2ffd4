/*
 * Tour badge store: get one, many or all badges as observables of Either with an exception on the
 * left, observe changed badges, and set one or many.
 */
using System;
using Domain.Entities;

namespace Domain.Contracts
{
    public interface IToursRepository
    {
        IObservable<Either<System.Exception, TourBadge>> GetTour(int tourId);
        IObservable<Either<System.Exception, TourBadge[]>> GetTours(int[] tourIds);
        IObservable<Either<System.Exception, TourBadge[]>> GetAllTours();

        IObservable<TourBadge> ObserveAnyTourChanged();

        void SetTour(TourBadge b);
        void SetTours(TourBadge[] b);
    }
}
