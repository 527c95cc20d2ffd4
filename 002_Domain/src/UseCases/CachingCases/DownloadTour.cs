/*
 * Turns download requests into queued work. Execute changes an Online or Deprecated tour to Order,
 * saves it and hands it to the schedule system. RestoreDownloadingTours requeues tours left in
 * Order or Downloading. When the scheduler emits for a tour, ActualDownloading runs, and its
 * response drives the scheduler. Finish or Cancel calls Ok, ErrorRetry calls Retry, and
 * ErrorInternal marks the tour Crash, deletes its files through DeleteTour, then calls Ok.
 */
using System;
using System.Linq;
using Domain.Contracts;
using Domain.Entities;
using Domain.UseCases.TourCases;
using UniRx;
using UniRx.Async;

namespace Domain.UseCases.CachingCases
{
    public class DownloadTour
    {
        private readonly IScheduleSystem scheduleSystem;
        private readonly IToursRepository tourRepo;
        private readonly IActialDownloading actualDownloading;
        private readonly DeleteTour deleteTour;

        public DownloadTour(IScheduleSystem scheduleSystem, IToursRepository tourRepo, IActialDownloading actualDownloading,
            DeleteTour deleteTour)
        {
            this.scheduleSystem = scheduleSystem;
            this.tourRepo = tourRepo;
            this.actualDownloading = actualDownloading;
            this.deleteTour = deleteTour;
        }

        /// <summary>
        /// Only Online or Deprecated tours become orders. Any other status is filtered out, so a
        /// tour already ordered, downloading or offline is not scheduled again.
        /// </summary>
        public void Execute(int tourId, int resolution)
        {
            // Takes the tour's current badge once, and a Left, an unavailable tour, is dropped.
            tourRepo.GetTour(tourId)
                .Take(1)
                .WhereRight()
                .Where(badge => !(badge.PersistenceStatus is TourPersistenceStatus.Order))
                .Select(CreateOrderFromOnlineOrDeprecatedTour)
                .Where(badge => badge.PersistenceStatus is TourPersistenceStatus.Order)
                .Subscribe(badge =>
                {
                    // The Order status is stored before scheduling, so the repository already
                    // shows the tour as queued.
                    tourRepo.SetTour(badge);
                    Schedule(badge, resolution);
                });
        }

        public void RestoreDownloadingTours(int resolution)
        {
            // Takes the current list once and requeues every tour still in Order or Downloading,
            // with Downloading sorted after the others.
            tourRepo.GetAllTours()
                .Take(1)
                .WhereRight()
                .Subscribe(tours =>
                {
                    foreach (var b in tours.Where(tour => tour.PersistenceStatus is TourPersistenceStatus.Downloading || tour.PersistenceStatus is TourPersistenceStatus.Order)
                        .OrderBy(tour => tour.PersistenceStatus, new TourPersistenceStatusComparer()))
                    {
                        Schedule(b, resolution);
                    }
                });
        }

        private static TourBadge CreateOrderFromOnlineOrDeprecatedTour(TourBadge badge)
        {
            // Online and Deprecated become an Order wrapping the previous status object. Any other
            // status returns the badge unchanged, which the filter after it then drops.
            return badge.PersistenceStatus switch
            {
                TourPersistenceStatus.Online x => badge.CopyWithChangedStatus(new TourPersistenceStatus.Order(x)),
                TourPersistenceStatus.Deprecated y => badge.CopyWithChangedStatus(new TourPersistenceStatus.Order(y)),
                _ => badge
            };
        }

        private class TourPersistenceStatusComparer : System.Collections.Generic.IComparer<TourPersistenceStatus>
        {
            public int Compare(TourPersistenceStatus x, TourPersistenceStatus y)
            {
                // Ranks Downloading after any other status; two non-Downloading statuses compare
                // equal.
                if (x is TourPersistenceStatus.Downloading) return 1;
                if (y is TourPersistenceStatus.Downloading) return -1;
                return 0;
            }
        }

        private void Schedule(TourBadge tour, int resolution)
        {
            // Each value from the schedule stream starts a download run; Switch keeps only the
            // latest run's response.
            scheduleSystem.Schedule(tour, resolution)
                .Select(tuple => actualDownloading.Execute(tour.Id, resolution).ToObservable())
                .Switch()
                .Subscribe(response =>
                {
                    switch (response)
                    {
                        case DownloadingProcessResponse.Finish:
                        // Cancel is treated like Finish: the scheduler moves on and no status is
                        // written here.
                        case DownloadingProcessResponse.Cancel:
                            scheduleSystem.Ok();
                            break;
                        case DownloadingProcessResponse.ErrorInternal:
                            // The Crash status takes DownloadedBytes from the badge captured when
                            // the tour was scheduled, not from the progress reached in the run.
                            tourRepo.SetTour(tour.CopyWithChangedStatus(
                                new TourPersistenceStatus.Crash("TODO Reason", tour.PersistenceStatus.DownloadedBytes)));
                            deleteTour.Execute(tour.Id);
                            scheduleSystem.Ok();
                            break;
                        case DownloadingProcessResponse.ErrorRetry:
                            // Retry does not call Ok; it requeues the same badge and resolution.
                            scheduleSystem.Retry(tour, resolution);
                            break;
                        default:
                            // An unknown response value throws inside the subscriber.
                            throw new ArgumentOutOfRangeException(nameof(response), response, null);
                    }
                });
        }
    }
}
