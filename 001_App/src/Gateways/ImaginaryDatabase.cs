/*
 * Exposes tour metadata, estates and tour badges as observables of Either, where an exception
 * stands for a failed or missing lookup. Reads go to the injected tour meta cache or Database.
 * Single estate and tour lookups emit the stored value and then every later InsertOrReplace of the
 * same id, pushed through two subjects, while batch lookups emit one value. Writes store first and
 * notify afterwards.
 */
using System;
using System.Linq;
using System.Threading;
using Domain.Contracts;
using Domain.Contracts.Cache;
using Domain.Entities;
using UniRx;
using UniRx.Async;

namespace App.Gateways
{
    public class ImaginaryDatabase : IImaginaryDatatbase
    {
        private readonly ITourMetaCache metaCache;
        private readonly Database.Database database;
        /// <summary>
        /// These carry every estate and badge passed to InsertOrReplace to the open GetEstate and
        /// GetTour streams.
        /// </summary>
        private readonly Subject<Estate> estateChange;
        private readonly Subject<TourBadge> tourBadgeChange;

        public ImaginaryDatabase(ITourMetaCache metaCache, Database.Database database)
        {
            this.metaCache = metaCache;
            this.database = database;
            estateChange = new Subject<Estate>();
            tourBadgeChange = new Subject<TourBadge>();
        }

        public IObservable<Either<Exception, TourMeta>> GetMeta(int tourId)
        {
            // The fetch starts on subscription rather than at the call, so each subscriber
            // triggers its own cache read; Switch flattens the single inner stream.
            return Observable
                .Return(Unit.Default)
                .Select(_ => GetAsync()
                    .ToObservable()
                )
                .Switch();

            async UniTask<Either<Exception, TourMeta>> GetAsync()
            {
                try
                {
                    // Any exception from the cache or from building TourMeta becomes the error
                    // side of the value instead of an OnError.
                    return Either<Exception, TourMeta>.From(
                        new TourMeta(
                            await metaCache.Get(tourId, CancellationToken.None)
                        )
                    );
                }
                catch (Exception e)
                {
                    return Either<Exception, TourMeta>.From(e);
                }
            }
        }

        /// <summary>
        /// The meta is linked to its tour like the tour's files, so deleting the tour removes it.
        /// </summary>
        public void InsertOrReplace(int tourId, TourMeta meta)
        {
            metaCache.Put(tourId, meta.Value);
            database.Link(tourId, Cache.TourMetaCache.TourIdToMetaKeyRule(tourId));
        }

        private static Either<Exception, Estate> NullableEstateToEither(Estate? nullableEstate)
        {
            // A missing estate becomes an error value, not an OnError, so the merged stream stays
            // alive for later updates.
            if (!nullableEstate.HasValue)
            {
                return Either<Exception, Estate>.From(
                    new Exception("Estate not found")
                );
            }

            return Either<Exception, Estate>.From(
                nullableEstate.Value
            );
        }

        public IObservable<Either<Exception, Estate>> GetEstate(int estateId)
        {
            // The database is read when GetEstate is called, not on subscription, so the first
            // value reflects the state at call time.
            var get = Observable
                .Return(database.GetEstate(estateId))
                .Select(NullableEstateToEither);

            // Later inserts of this id arrive as successes after the initial value.
            var updates = estateChange
                .Where(estate => estate.Id == estateId)
                .Select(Either<Exception, Estate>.From);

            return Observable.Merge(
                get,
                updates
            );
        }

        public void InsertOrReplace(Estate estate)
        {
            database.InsertOrReplace(estate);
            // The notification follows the write, so GetEstate subscribers receive an estate that
            // is already stored.
            estateChange.OnNext(estate);
        }

        public IObservable<Either<Exception, Estate[]>> GetEstates(int[] estateIds)
        {
            // One missing id fails the whole batch with a single error, and an empty id array
            // yields an empty success; the result is one value with no later updates.
            var nullableEstates = estateIds
                .Select(id => database.GetEstate(id))
                .ToArray();

            var anyEstateNotFound = nullableEstates
                .Any(nullableEstate => !nullableEstate.HasValue);
            if (anyEstateNotFound)
            {
                return Observable.Return(
                    Either<Exception, Estate[]>.From(
                        new Exception("Estate not found")
                    )
                );
            }

            return Observable.Return(
                Either<Exception, Estate[]>.From(
                    nullableEstates
                        .Select(estate => estate.Value)
                        .ToArray()
                )
            );
        }

        private static Either<Exception, TourBadge> NullableTourBadgeToEither(TourBadge? nullableTourBadge)
        {
            if (!nullableTourBadge.HasValue)
            {
                // Unlike estates, a missing tour gets an exception without a message.
                return Either<Exception, TourBadge>.From(new Exception());
            }

            return Either<Exception, TourBadge>.From(
                nullableTourBadge.Value
            );
        }

        public IObservable<Either<Exception, TourBadge>> GetTour(int tourId)
        {
            var get = Observable
                .Return(database.GetTour(tourId))
                .Select(NullableTourBadgeToEither);

            var updates = tourBadgeChange
                .Where(badge => badge.Id == tourId)
                .Select(Either<Exception, TourBadge>.From);

            return Observable.Merge(
                get,
                updates
            );
        }

        public IObservable<Either<Exception, TourBadge[]>> GetTours(int[] tourIds)
        {
            var tours = tourIds
                .Select(id => database.GetTour(id))
                .ToArray();

            // Comparing a nullable struct with null checks HasValue.
            var anyTourNotFound = tours
                .Any(x => x == null);

            if (anyTourNotFound)
            {
                return Observable.Return(
                    Either<Exception, TourBadge[]>.From(
                        new Exception("Один из запрошенных туров не найден")
                    )
                );
            }

            return Observable.Return(
                Either<Exception, TourBadge[]>.From(
                    tours
                        .Select(x => x.Value)
                        .ToArray()
                )
            );
        }

        public IObservable<Either<Exception, TourBadge[]>> GetAllTours()
        {
            // Only a null result from the database counts as failure; an empty array is a success.
            return Observable.Return(database.GetAllTours())
                .Select(badges => badges == null
                    ? Either<Exception, TourBadge[]>.From(new Exception("Почему то не удалось получить все туры"))
                    : Either<Exception, TourBadge[]>.From(badges));
        }

        public void InsertOrReplace(TourBadge badge)
        {
            database.InsertOrReplace(badge);
            // A downloaded tour launches from the cache: LaunchTourUseCase reads this record, which
            // DeleteTour removes again.
            if (badge.PersistenceStatus is TourPersistenceStatus.Offline) database.AddOrUpdate(badge.Id, true);
            // Subscribers are notified after both writes.
            tourBadgeChange.OnNext(badge);
        }
    }
}
