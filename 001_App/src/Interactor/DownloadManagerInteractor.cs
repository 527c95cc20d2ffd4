/*
 * Maps download manager actions onto the tour caching use cases. Batch methods loop over the ids
 * and call the single-tour logic for each. Pausing only cancels the download. Resuming and
 * updating both call DownloadTour.Execute with the same literal value that TourInteractor keeps as
 * texturesResolution.
 */
using System;
using Domain.Entities;
using Domain.UseCases.CachingCases;
using Domain.UseCases.TourCases;

namespace App.Interactor
{
	public interface IDownloadManagerInteractor
	{
		IObservable<Either<TourIsUnavailableForUser, TourBadge>> ObserveAvailableToursChanges();

		void CancelDownloadAndDeleteTours(int[] tourIds);

		void CancelDownloadAndDeleteTour(int tourId);

		void DeleteTours(int[] tourIds);

		void DeleteTour(int tourId);

		void UpdateTours(int[] tourIds);

		void PauseTour(int tourId);

		void ResumeTour(int tourId);

		void UpdateTour(int tourId);
	}

	public class DownloadManagerInteractor : IDownloadManagerInteractor
	{
		private readonly DownloadTour downloadTour;
		private readonly CancelTourDownloading cancelTourDownloading;
		private readonly DeleteTour deleteTour;
		private readonly GetTourBadgeChanges getTourBadgeChanges;

		public DownloadManagerInteractor(
			DownloadTour downloadTour,
			CancelTourDownloading cancelTourDownloading,
			DeleteTour deleteTour,
			GetTourBadgeChanges getTourBadgeChanges)
		{
			this.downloadTour = downloadTour;
			this.cancelTourDownloading = cancelTourDownloading;
			this.deleteTour = deleteTour;
			this.getTourBadgeChanges = getTourBadgeChanges;
		}

		public IObservable<Either<TourIsUnavailableForUser, TourBadge>> ObserveAvailableToursChanges()
		{
			return getTourBadgeChanges.Observe();
		}

		public void CancelDownloadAndDeleteTours(int[] tourIds)
		{
			foreach (var tourId in tourIds)
			{
				CancelDownloadAndDeleteTour(tourId);
			}
		}

		/// <summary>
		/// Cancels first, then deletes. The result of deleteTour.Execute is not awaited here, so
		/// the method returns before deletion completes.
		/// </summary>
		public void CancelDownloadAndDeleteTour(int tourId)
		{
			cancelTourDownloading.Execute(tourId);
			deleteTour.Execute(tourId);
		}

		public void DeleteTours(int[] tourIds)
		{
			foreach (var tourId in tourIds)
			{
				deleteTour.Execute(tourId);
			}
		}

		public void DeleteTour(int tourId)
		{
			deleteTour.Execute(tourId);
		}

		public void UpdateTours(int[] tourIds)
		{
			foreach (var tourId in tourIds)
			{
				UpdateTour(tourId);
			}
		}

		public void PauseTour(int tourId)
		{
			cancelTourDownloading.Execute(tourId);
		}

		/// <summary>
		/// Resume and Update do the same thing here. The 9000 must stay equal to TourInteractor's
		/// texturesResolution for downloads to be requested the same way from both screens.
		/// </summary>
		public void ResumeTour(int tourId)
		{
			downloadTour.Execute(tourId, 9000);
		}

		public void UpdateTour(int tourId)
		{
			downloadTour.Execute(tourId, 9000);
		}
	}
}
