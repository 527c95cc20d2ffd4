using System;
using Domain.Entities;
using Domain.UseCases.TourCases;
using UniRx;
using UnityEngine;

namespace App.Interactor
{
    public interface IDownloadManagerInteractor
    {
        /// <summary>
        /// Each emission is either a badge for a tour that changed or the reason that tour is
        /// unavailable to the user.
        /// </summary>
        IObservable<Either<TourIsUnavailableForUser, TourBadge>> ObserveAvailableToursChanges();
        void DeleteTour(int tourId);
        void DeleteTours(int[] tourIds);
        void UpdateTour(int tourId);
        void UpdateTours(int[] tourIds);

        /// <summary>
        /// Cancels the download and then deletes the tour, so partially downloaded data is not left
        /// behind.
        /// </summary>
        void CancelDownloadAndDeleteTour(int tourId);
        void CancelDownloadAndDeleteTours(int[] tourIds);

        /// <summary>
        /// Pause and resume take a single tour only; there are no batch versions.
        /// </summary>
        void PauseTour(int tourId);
        void ResumeTour(int tourId);
    }
}
