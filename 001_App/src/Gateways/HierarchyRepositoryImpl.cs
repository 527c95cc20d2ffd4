/*
 * Keeps the estate ids of the user and of a portfolio as reactive values, loaded from an
 * IHierarchySaveSystem and saved back to it. It also keeps the tour ids of each estate in a
 * reactive dictionary that is filled lazily and backed by the same storage. Setters replace the
 * current value, and subscribers of the Get methods see each change. The unsynced setters keep the
 * last known ids as a cache beside the problem. IsAvailableForUser joins all of this: it maps the
 * union of portfolio and user estate ids to each estate's tour ids, and reports a tour as
 * available while any of those lists contains it.
 */
using System;
using System.Linq;
using Domain.Contracts;
using UniRx;
using UnityEngine;

namespace App.Gateways
{
    public class HierarchyRepositoryImpl : IHierarchyRepository
    {
        private readonly ReactiveProperty<UserEstateIdsResponse> estatesForUserChanges;
        private readonly ReactiveProperty<PortfolioEstateIdsResponse> estatesForPortfolioChanges;
        private readonly IHierarchySaveSystem io;
        /// <summary>
        /// Tour ids per estate id, filled on the first read or write of an estate; a removed key is
        /// reported to subscribers as an empty array.
        /// </summary>
        private readonly ReactiveDictionary<int, int[]> toursOfEstateChanges;
        /// <summary>
        /// Built on the first IsAvailableForUser call and shared by every later call; null until
        /// then.
        /// </summary>
        private IReadOnlyReactiveProperty<System.Collections.Generic.IList<int[]>> toursAvailableForUserProperty;

        public HierarchyRepositoryImpl() : this(new HierarchySaveSystem())
        {
        }

        public HierarchyRepositoryImpl(IHierarchySaveSystem hierarchySaveSystem)
        {
            io = hierarchySaveSystem;
            var userEstateIdsResponse = io.ReadUserEstateIdsResponse();
            estatesForUserChanges = new ReactiveProperty<UserEstateIdsResponse>(userEstateIdsResponse);
            // Skip(1) drops the value replayed at subscription, which was just read from storage,
            // so only later changes are saved.
            estatesForUserChanges.Skip(1).Subscribe(response => io.SaveUserEstateIdsResponse(response));

            var portfolioEstateIdsResponse = io.ReadPortfolioEstateIdsResponse();
            estatesForPortfolioChanges = new ReactiveProperty<PortfolioEstateIdsResponse>(portfolioEstateIdsResponse);
            estatesForPortfolioChanges.Skip(1).Subscribe(response => io.SavePortfolioEstateIdsResponse(response));

            toursOfEstateChanges = new ReactiveDictionary<int, int[]>();
        }

        private static string AsString(int[] array)
        {
            // Joins with a leading separator: [1, 2] gives "|1|2".
            return array.Aggregate(string.Empty, (a, b) => string.Format("{0}|{1}", a, b));
        }

        public IObservable<UserEstateIdsResponse> GetEstateIdsOfUser()
        {
            return estatesForUserChanges;
        }

        public void SetEstatesForUser(int[] estateIds)
        {
            estatesForUserChanges.Value = new UserEstateIdsResponse.Synced(estateIds);
        }

        public void SetEstatesForUserUnsync(ObserveUserEstatesProblem problem)
        {
            // The checks run in sequence on the current value, so a value set Unsynced here is
            // matched again by the last check below and re-created with its own cached ids; each
            // step that changes the value is published and saved.
            if (problem is ObserveUserEstatesProblem.BadAuthData)
            {
                estatesForUserChanges.Value = new UserEstateIdsResponse.Unsynced(problem);
            }

            if (problem is ObserveUserEstatesProblem.UserBanned)
            {
                estatesForUserChanges.Value = new UserEstateIdsResponse.Unsynced(problem);
            }

            if (problem is ObserveUserEstatesProblem.NoAuthData)
            {
                estatesForUserChanges.Value = new UserEstateIdsResponse.Unsynced(problem);
            }

            // A synced value becomes unsynced but keeps its estate ids as the cache, e.g.
            // Synced([4, 5]) turns into Unsynced(problem, [4, 5]).
            if (estatesForUserChanges.Value is UserEstateIdsResponse.Synced synced)
            {
                estatesForUserChanges.Value = new UserEstateIdsResponse.Unsynced(problem, synced.EstateIds);
            }

            // Also reached after the steps above, so the final value is an Unsynced carrying the
            // problem and whatever ids were cached.
            if (estatesForUserChanges.Value is UserEstateIdsResponse.Unsynced unsynced)
            {
                estatesForUserChanges.Value = new UserEstateIdsResponse.Unsynced(problem, unsynced.CachedEstateIds);
            }
        }

        public IObservable<PortfolioEstateIdsResponse> GetEstateIdsOfPortfolio()
        {
            // Every notification, including the current value replayed on subscription, reaches
            // subscribers three seconds late.
            return estatesForPortfolioChanges
                .Delay(TimeSpan.FromSeconds(3));
        }

        public void SetEstatesForPortfolio(int[] estateIds)
        {
            estatesForPortfolioChanges.Value = new PortfolioEstateIdsResponse.Synced(estateIds);
        }

        public void SetEstatesForPortfolioUnsync(ObservePortfolioEstatesProblem problem)
        {
            // Unlike the user variant, every problem takes the same path; a Synced value passes
            // through both checks and ends as Unsynced with its former ids cached.
            if (estatesForPortfolioChanges.Value is PortfolioEstateIdsResponse.Synced synced)
            {
                estatesForPortfolioChanges.Value = new PortfolioEstateIdsResponse.Unsynced(problem, synced.EstateIds);
            }

            if (estatesForPortfolioChanges.Value is PortfolioEstateIdsResponse.Unsynced unsynced)
            {
                estatesForPortfolioChanges.Value = new PortfolioEstateIdsResponse.Unsynced(problem, unsynced.CachedEstateIds);
            }
        }

        private static IObservable<int[]> ObserveAnyChange(ReactiveDictionary<int, int[]> prop, int key)
        {
            // Adds and replaces for the key forward the new array, and a removal forwards an empty
            // array, so subscribers always receive an array.
            var added = prop.ObserveAdd().Where(add => add.Key == key).Select(add => add.Value);
            var remove = prop.ObserveRemove().Where(rm => rm.Key == key).Select(rm => Array.Empty<int>());
            var replace = prop.ObserveReplace().Where(repl => repl.Key == key).Select(repl => repl.NewValue);
            return Observable.Merge(added, remove, replace);
        }

        public IObservable<int[]> GetTourIdsOfEstate(int estateId)
        {
            // A cached estate replays its current ids and then follows changes to its key.
            if (toursOfEstateChanges.ContainsKey(estateId))
            {
                return Observable.Merge(
                    Observable.Return(toursOfEstateChanges[estateId]),
                    ObserveAnyChange(toursOfEstateChanges, estateId)
                );
            }

            // The first request for this estate loads its ids from storage under the same key that
            // SetTourIdsForEstate writes, and caches them so later calls skip the read.
            var tourIds = io.Read(string.Format("tourOfEstate{0}", estateId));
            toursOfEstateChanges.Add(estateId, tourIds);
            return Observable.Merge(
                Observable.Return(tourIds),
                ObserveAnyChange(toursOfEstateChanges, estateId)
            );
        }

        public void SetTourIdsForEstate(int estateId, int[] tourIds)
        {
            // Replacing an existing entry updates the dictionary and its subscribers, and storage
            // too.
            if (toursOfEstateChanges.ContainsKey(estateId))
            {
                toursOfEstateChanges[estateId] = tourIds;
                io.Write(string.Format("tourOfEstate{0}", estateId), tourIds);
                return;
            }

            // A new key goes through Add, which ObserveAnyChange subscribers see as an add;
            // storage is written after the dictionary.
            toursOfEstateChanges.Add(estateId, tourIds);

            io.Write(string.Format("tourOfEstate{0}", estateId), tourIds);
        }

        private static string IntArrayToString(System.Collections.Generic.IEnumerable<int> array)
        {
            return array.Aggregate(string.Empty, (s, i) => string.Format("{0}|{1}", s, i));
        }

        public IObservable<bool> IsAvailableForUser(int tourId)
        {
            // The pipeline is built once and emits nothing until both estate streams have a value,
            // so the portfolio's three-second delay holds back the first result. Switch drops the
            // tour streams of the previous estate set whenever either estate list changes.
            if (toursAvailableForUserProperty == null)
            {
                toursAvailableForUserProperty = Observable.CombineLatest(
                        GetEstateIdsOfPortfolio().Select(UnpackIds),
                        GetEstateIdsOfUser().Select(UnpackIds))
                    .Select(list => list[0].Union(list[1]))
                    .Select(ids => ids.Select(GetTourIdsOfEstate).CombineLatest())
                    .Switch()
                    .ToReactiveProperty();
            }

            // Each caller filters the shared lists for its own tour; e.g. estates {1, 2, 3} with
            // tours [7], [], [8, 9] make tour 8 true. DistinctUntilChanged passes only changes of
            // the answer.
            return toursAvailableForUserProperty
                .Select(bunchOftourIds => bunchOftourIds.Any(tourIds => tourIds.Any(x => x == tourId)))
                .DistinctUntilChanged();
        }

        /// <summary>
        /// Synced yields its ids, and Unsynced yields its cached ids or an empty array when none
        /// were cached; any other value, null included, throws.
        /// </summary>
        private static int[] UnpackIds(UserEstateIdsResponse response)
        {
            if (response is UserEstateIdsResponse.Synced syncResponse)
            {
                return syncResponse.EstateIds;
            }

            if (response is UserEstateIdsResponse.Unsynced unsyncResponse)
            {
                if (unsyncResponse.CachedEstateIds != null)
                {
                    return unsyncResponse.CachedEstateIds;
                }

                return Array.Empty<int>();
            }

            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// Same unpacking as above, for portfolio responses.
        /// </summary>
        private static int[] UnpackIds(PortfolioEstateIdsResponse response)
        {
            if (response is PortfolioEstateIdsResponse.Synced syncResponse)
            {
                return syncResponse.EstateIds;
            }

            if (response is PortfolioEstateIdsResponse.Unsynced unsyncResponse)
            {
                if (unsyncResponse.CachedEstateIds != null)
                {
                    return unsyncResponse.CachedEstateIds;
                }

                return Array.Empty<int>();
            }

            throw new ArgumentOutOfRangeException();
        }
    }
}
