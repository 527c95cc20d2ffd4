/*
 * Downloads one tour as a chain of awaited steps. It fetches the file list for the resolution,
 * diffs it with local storage, deletes stale files, downloads missing ones with progress updates,
 * stores the tour meta and finally marks the tour Offline. After each await, Validate checks the
 * latest badge change seen for this tour; if the tour became unavailable or left Downloading, an
 * OperationCanceledException ends the run as Cancel. Other code can therefore stop a run just by
 * changing the tour's status in the repository. Exceptions are turned into a
 * DownloadingProcessResponse for the caller.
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
    public class ActualDownloading : IActialDownloading
    {
        private readonly IScheduleSystem scheduleSystem;
        private readonly IToursRepository tourRepo;
        private readonly IServerApi server;
        private readonly ITourMetaRepository metaRepo;
        private readonly ITourPersistenceHandle persistence;
        private readonly GetTourBadgeChanges getTourBadgeChanges;

        public ActualDownloading(ITourPersistenceHandle persistence, IServerApi server, ITourMetaRepository metaRepo, IToursRepository tourRepo,
            GetTourBadgeChanges getTourBadgeChanges)
        {
            this.persistence = persistence;
            this.server = server;
            this.persistence = persistence;
            this.metaRepo = metaRepo;
            this.tourRepo = tourRepo;
            this.getTourBadgeChanges = getTourBadgeChanges;
        }
        /// <summary>
        /// True when either case refers to tourId: a Left through TourId, a Right through the badge
        /// Id.
        /// </summary>
        private static bool EitherReferencesToTour(Either<TourIsUnavailableForUser, TourBadge> either, int tourId)
        {
            return (either is LeftEither<TourIsUnavailableForUser, TourBadge> left &&
                    left.Value.TourId == tourId)
                   || (either is RightEither<TourIsUnavailableForUser, TourBadge> right &&
                       right.Value.Id == tourId);
        }

        public async UniTask<DownloadingProcessResponse> Execute(int tourId, int resolution)
        {
            // Holds the latest badge change for this tour, so Validate can read it synchronously
            // after each await; it is disposed in finally.
            var tourChangeProperty = getTourBadgeChanges.Observe().Where(x => EitherReferencesToTour(x, tourId))
                .ToSequentialReadOnlyReactiveProperty();

            // Writes progress into the shared tour status; this is also the value Validate later
            // requires to stay Downloading.
            void SetDownloadingStatus(TourBadge tourBadge, int downloadedSizeArg, int totalSizeArg)
            {
                tourRepo.SetTour(tourBadge.CopyWithChangedStatus(
                    new TourPersistenceStatus.Downloading(downloadedSizeArg, totalSizeArg)));
            }

            try
            {
                Either<TourIsUnavailableForUser, TourBadge> either = await tourChangeProperty.First().ToUniTask();
                // The first check accepts only Order or Downloading. Example: an Offline or Online
                // tour cancels at once, while an Order starts.
                Validate(tourChangeProperty.Value, status => !(status is TourPersistenceStatus.Downloading) &&
                                                             !(status is TourPersistenceStatus.Order));

                // The result is ignored because Validate has already thrown for a Left.
                either.TryGetRight(out TourBadge badge);
                // An Order tour becomes Downloading(0, 0); a tour restored while Downloading keeps
                // its old progress until the sizes are known.
                if (!(badge.PersistenceStatus is TourPersistenceStatus.Downloading))
                    SetDownloadingStatus(badge, 0, 0);

                var filesEither = await server.GetFilesOfTour(tourId, resolution);
                // From here on, only Downloading passes; any other status, such as Online set
                // during logout, cancels.
                Validate(tourChangeProperty.Value);

                // A Left rethrows the server's exception, so the catches below map it, e.g. a
                // NetworkException to ErrorRetry.
                TourFiles files = Value(filesEither);
                int totalSize = (int) files.TotalSize;
                SetDownloadingStatus(badge, 0, totalSize);

                var diff = await persistence.EvaluateDiff(tourId, files);
                Validate(tourChangeProperty.Value);
                
                // Example: total 1000 and missing files of 300 and 200 give 500 already present;
                // progress then reads 800, then 1000.
                int alreadyDownloadedSize = totalSize - diff.Download.Sum(file => file.Size);
                SetDownloadingStatus(badge, alreadyDownloadedSize, totalSize);
                
                // Stale files are removed before any download starts.
                foreach (var file in diff.Delete)
                {
                    await persistence.DeleteForTour(tourId, file);
                    Validate(tourChangeProperty.Value);
                }

                foreach (var file in diff.Download)
                {
                    // Progress advances only after a whole file is saved.
                    await persistence.DownloadForTour(tourId, file);
                    Validate(tourChangeProperty.Value);
                    alreadyDownloadedSize += file.Size;
                    SetDownloadingStatus(badge, alreadyDownloadedSize, totalSize);
                }

                var metaEither = await server.GetMetaOfTour(tourId);
                Validate(tourChangeProperty.Value);

                if (metaEither.TryGetRight(out TourMeta meta))
                {
                    metaRepo.SetMetaForTour(tourId, meta);
                }
                else
                {
                    // Missing meta ends the run as ErrorInternal through the generic catch.
                    throw new Exception("Не смогли достать мету");
                }

                tourRepo.SetTour(badge.CopyWithChangedStatus(
                    new TourPersistenceStatus.Offline(totalSize)));

                return DownloadingProcessResponse.Finish;
            }
            catch (NetworkException)
            {
                return DownloadingProcessResponse.ErrorRetry;
            }
            catch (HttpException)
            {
                return DownloadingProcessResponse.ErrorRetry;
            }
            catch (OperationCanceledException)
            {
                return DownloadingProcessResponse.Cancel;
            }
            catch (Exception)
            {
                return DownloadingProcessResponse.ErrorInternal;
            }
            finally
            {
                // Ends the badge-change subscription on every exit path.
                tourChangeProperty.Dispose();
            }
        }
        /// <summary>
        /// Throws OperationCanceledException when the tour is unavailable (a Left) or when the
        /// predicate returns true for the current status.
        /// </summary>
        internal static void Validate(Either<TourIsUnavailableForUser, TourBadge> either,
            Func<TourPersistenceStatus, bool> predicate)
        {
            if (either.TryGetRight(out TourBadge badge))
            {
                if (predicate(badge.PersistenceStatus)) throw new OperationCanceledException();
            }
            else
            {
                throw new OperationCanceledException();
            }
        }
        /// <summary>
        /// The default rule cancels on any status other than Downloading.
        /// </summary>
        internal static void Validate(Either<TourIsUnavailableForUser, TourBadge> either)
        {
            Validate(either, status => !(status is TourPersistenceStatus.Downloading));
        }
        /// <summary>
        /// Unwraps a result: a Left rethrows its exception and a Right returns its value.
        /// </summary>
        internal static T Value<T>(Either<Exception, T> either)
        {
            switch (either)
            {
                case LeftEither<Exception, T> left:
                    throw left.Value;
                case RightEither<Exception, T> right:
                    return right.Value;
            }

            // Reached only for null or a subclass other than the two shown, and it becomes
            // ErrorInternal in Execute.
            throw new Exception();
        }
    }
}
