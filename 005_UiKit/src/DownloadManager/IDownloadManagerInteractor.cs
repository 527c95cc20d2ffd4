/*
 * Download-manager operations keyed by tour id. Delete, update and cancel-and-delete also come in
 * batch form taking an id array. Update and resume take a texture resolution. Changes to available
 * tours stream as either an unavailability problem or a badge.
 */
using UiKit.Base;
using Domain.Entities;
using System;
using Domain.UseCases.TourCases;

namespace UiKit.DownloadManager
{
    public interface IDownloadManagerInteractor : IInteractor
    {
        IObservable<Either<TourIsUnavailableForUser, TourBadge>> ObserveAvailableToursChanges();
        void DeleteTour(int tourId);

        void DeleteTours(int[] tourIds);
        void UpdateTour(int tourId, int texturesResolution);

        void UpdateTours(int[] tourIds, int texturesResolution);
        void CancelDownloadAndDeleteTour(int tourId);

        void CancelDownloadAndDeleteTours(int[] tourIds);

        void PauseTour(int tourId);
        void ResumeTour(int tourId, int texturesResolution);
    }
}
