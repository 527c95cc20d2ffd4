/*
 * Backs the tour screen. It forwards the user estate stream, the tour ids of an estate, and badge
 * changes from domain use cases. It turns tour actions into DeleteTour, DownloadTour and
 * CancelTourDownloading calls. Every download, update and restore passes the same
 * texturesResolution value. Update is simply a new download, Pause is simply a cancel, and
 * CancelAndDelete cancels and then deletes without awaiting the delete.
 */
using System;
using Domain.Entities;
using Domain.UseCases.CachingCases;
using Domain.UseCases.EstateCases;
using Domain.UseCases.TourCases;
using Domain.UseCases;

namespace App.Interactor
{
    public interface ITourInteractor
    {
        IObservable<Either<GetUserEstatesProblem, Estate[]>> GetUserEstatesAsObservable();

        IObservable<Either<TourIsUnavailableForUser, TourBadge>> ObserveAvailableToursChanges();

        IObservable<Either<GetToursOfEstateProblems, int[]>> GetToursOfEstateAsObservable(int estateId);

        void DeleteTour(int tourId);

        void DownloadTour(int tourId);

        void CancelAndDeleteTour(int tourId);

        void PauseTour(int tourId);

        void UpdateTour(int tourId);

        void RestoreDownloadingTours();
    }

    public class TourInteractor : ITourInteractor
    {
        /// <summary>
        /// Passed to every DownloadTour call in this class. DownloadManagerInteractor passes the
        /// same number as a literal, so both must change together to stay consistent.
        /// </summary>
        private const int texturesResolution = 9000;
        private readonly GetUserEstates getUserEstates;
        private readonly GetToursOfEstate getToursOfEstate;
        private RefreshDataRenameMePlease refreshDataRenameMePlease;
        private readonly DeleteTour deleteTour;
        private readonly DownloadTour downloadTour;
        private readonly CancelTourDownloading cancelTourDownloading;
        private readonly GetTourBadgeChanges getTourBadgeChanges;

        public IObservable<Either<GetUserEstatesProblem, Estate[]>> GetUserEstatesAsObservable()
        {
            return getUserEstates.Observe();
        }

        public TourInteractor(
            GetUserEstates getUserEstates,
            GetToursOfEstate getToursOfEstate,
            GetTourBadgeChanges getTourBadgeChanges,
            DeleteTour deleteTour,
            DownloadTour downloadTour,
            CancelTourDownloading cancelTourDownloading)
        {
            this.getUserEstates = getUserEstates;
            this.getToursOfEstate = getToursOfEstate;
            this.getTourBadgeChanges = getTourBadgeChanges;
            this.deleteTour = deleteTour;
            this.downloadTour = downloadTour;
            this.cancelTourDownloading = cancelTourDownloading;
        }

        public IObservable<Either<TourIsUnavailableForUser, TourBadge>> ObserveAvailableToursChanges()
        {
            return getTourBadgeChanges.Observe();
        }

        public IObservable<Either<GetToursOfEstateProblems, int[]>> GetToursOfEstateAsObservable(int estateId)
        {
            return getToursOfEstate.Observe(estateId);
        }

        /// <summary>
        /// async void: the caller cannot await the deletion, and an exception from it is raised on
        /// the synchronization context instead of reaching the caller.
        /// </summary>
        public async void DeleteTour(int tourId)
        {
            await deleteTour.Execute(tourId);
        }

        public void DownloadTour(int tourId)
        {
            downloadTour.Execute(tourId, texturesResolution);
        }

        /// <summary>
        /// Unlike DeleteTour, this does not await the delete task, so it returns before deletion
        /// completes.
        /// </summary>
        public void CancelAndDeleteTour(int tourId)
        {
            cancelTourDownloading.Execute(tourId);
            deleteTour.Execute(tourId);
        }

        public void PauseTour(int tourId)
        {
            cancelTourDownloading.Execute(tourId);
        }

        public void UpdateTour(int tourId)
        {
            DownloadTour(tourId);
        }

        /// <summary>
        /// Uses the same texturesResolution as DownloadTour, so restored downloads are requested
        /// the same way as new ones.
        /// </summary>
        public void RestoreDownloadingTours()
        {
            downloadTour.RestoreDownloadingTours(texturesResolution);
        }
    }
}
