/*
 * Logs the user out in three steps. It looks up the user's estate ids once and sends the first
 * Downloading tour among those estates' tours back to Online. It then calls the auth service's
 * Logout and marks user estates unsynced with a NoAuthData problem. Execute starts AsyncExecution
 * without awaiting it, so the caller returns at once and does not see its outcome.
 */
using System;
using System.Linq;
using Domain.Contracts;
using Domain.Entities;
using UniRx;
using UniRx.Async;

namespace Domain.UseCases.AuthCases
{
    public class Logout
    {
        private readonly IAuthService authService;
        private readonly IHierarchyRepository hierarchy;
        private readonly IToursRepository tourRepo;

        public Logout(IAuthService authService, IHierarchyRepository hierarchy, IToursRepository tourRepo)
        {
            this.authService = authService;
            this.hierarchy = hierarchy;
            this.tourRepo = tourRepo;
        }

        public void Execute()
        {
            AsyncExecution();
        }

        public async UniTask AsyncExecution()
        {
            // Take(1) uses the first value the estate-id stream gives.
            var eStateIdsResponse = await hierarchy.GetEstateIdsOfUser().Take(1).ToUniTask();

            switch (eStateIdsResponse)
            {
                // A synced response supplies the server's estate ids, while an unsynced one falls
                // back to cached ids. Other response types skip the tour step and go straight to
                // logout.
                case UserEstateIdsResponse.Synced synced:
                    MakeDownloadingToursOnline(synced.EstateIds);
                    break;
                case UserEstateIdsResponse.Unsynced unsynced:
                    // Missing cached ids count as an empty list.
                    MakeDownloadingToursOnline(unsynced.CachedEstateIds ?? Array.Empty<int>());
                    break;
            }

            authService.Logout();

            hierarchy.SetEstatesForUserUnsync(new ObserveUserEstatesProblem.NoAuthData());
        }

        /// <summary>
        /// Only the first Downloading tour of these estates' tours goes back to Online, keeping its
        /// downloaded bytes. Leaving Downloading makes a running download cancel at its next check.
        /// </summary>
        void MakeDownloadingToursOnline(int[] userEstateIds)
        {
            // Waits for every estate's tour-id stream to emit once, flattens the id arrays into
            // one request, and takes one answer. A Left (failed) answer is dropped.
            userEstateIds.Select(hierarchy.GetTourIdsOfEstate).CombineLatest()
                .Take(1)
                .SelectMany(tourIds => tourRepo.GetTours(tourIds.SelectMany(ids => ids).ToArray()))
                .Take(1)
                .WhereRight()
                .Select(badges => badges.FirstOrDefault(x => x.PersistenceStatus is TourPersistenceStatus.Downloading))
                .Where(badge => badge.PersistenceStatus != null)
                .Subscribe(badge =>
                {
                    // The replacement Online status carries the bytes already downloaded and 0 for
                    // its second value.
                    tourRepo.SetTour(badge.CopyWithChangedStatus(
                        new TourPersistenceStatus.Online(
                            badge.PersistenceStatus.DownloadedBytes,
                            0)));
                });
        }
    }
}
