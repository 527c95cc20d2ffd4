/*
 * Cancels a tour's download: it reads the tour's badge once from the repository, reverts its
 * persistence status and writes the badge back. A left (failed) result is dropped, and nothing is
 * written.
 */
using System;
using UniRx;
using System.Linq;

namespace Domain.UseCases.CachingCases
{
	public class CancelTourDownloading
	{
		private readonly Contracts.IToursRepository tourRepo;

		public CancelTourDownloading(Contracts.IToursRepository tourRepo)
		{
			this.tourRepo = tourRepo;
		}

		public void Execute(int tourId)
		{
			tourRepo.GetTour(tourId)
				.Take(1)
				.Where(either => either is Entities.RightEither<Exception, Entities.TourBadge>)
				.Select(x => ((Entities.RightEither<Exception, Entities.TourBadge>) x).Value)
				.Select(StatusTransformation)
				.Subscribe(badge => tourRepo.SetTour(badge));
		}

		private static Entities.TourBadge StatusTransformation(Entities.TourBadge badge)
		{
			// Downloading becomes Online and keeps the bytes fetched so far and the tour size. Any
			// other status comes back unchanged and is written as it is.
			switch (badge.PersistenceStatus)
			{
				case Entities.TourPersistenceStatus.Order order:
					return badge.CopyWithChangedStatus(order.GetRevertedStatus());
				case Entities.TourPersistenceStatus.Downloading downloading:
					return badge.CopyWithChangedStatus(new Entities.TourPersistenceStatus.Online(downloading.DownloadedBytes, downloading.TourSizeInBytes));
			}

			return badge;
		}

	}
}
