using System;
using Domain.Contracts;
using Domain.Entities;
using Domain.UseCases.EstateCases;
using Domain.UseCases.TourCases;
using UniRx;

namespace App.Interactor
{
    public interface ITourInteractor
    {
        IObservable<Either<GetUserEstatesProblem, Estate[]>> GetUserEstatesAsObservable();

        /// <summary>
        /// Unavailability reaches subscribers as a Left value, so the stream keeps going after one
        /// tour fails.
        /// </summary>
        IObservable<Either<TourIsUnavailableForUser, TourBadge>> ObserveAvailableToursChanges();

        /// <summary>
        /// Yields only the tour ids of the estate; badges are fetched separately.
        /// </summary>
        IObservable<Either<GetToursOfEstateProblems, int[]>> GetToursOfEstateAsObservable(int estateId);

        void DownloadTour(int tourId);
        
        void DeleteTour(int tourId);

        void CancelAndDeleteTour(int tourId);

        void PauseTour(int tourId);

        void UpdateTour(int tourId);

        /// <summary>
        /// Restores downloads that were in progress, for use after a restart.
        /// </summary>
        void RestoreDownloadingTours();
    }
}
