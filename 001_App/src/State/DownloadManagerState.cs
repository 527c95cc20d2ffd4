/*
 * Reduces tour status changes into two dictionaries keyed by tour id: one for tours being
 * downloaded or queued, one for tours kept offline. ReductorTours picks a bucket from the change's
 * persistence status and moves the badge there through ChangeTour. ReductorUnavailableTours drops
 * an id from both buckets. Both reducers accept a null previous state and start from empty
 * dictionaries. GetTourDeprecated reads the offline bucket for tours waiting for an update.
 */
using System.Collections.Generic;
using System.Linq;
using App.Presentation.BadgesComponents;
using Domain.Entities;
using Domain.UseCases;
using Domain.UseCases.TourCases;
using UiKit.Base;

namespace App.State {
    public class DownloadManagerState : IState {
        public readonly Dictionary<int, TourBadge> downloadingNowTours;
        public readonly Dictionary<int, TourBadge> offlineTours;

        /// <summary>
        /// The returned state wraps the same dictionary instances as the previous state, so the
        /// edits made here are also visible through that earlier object.
        /// </summary>
        public static DownloadManagerState ReductorTours(DownloadManagerState state, TourBadge change) {
            var downloadingNow = state?.downloadingNowTours ?? new Dictionary<int, TourBadge>();
            var offline = state?.offlineTours ?? new Dictionary<int, TourBadge>();

            // Crash, delete statuses and an Online status with nothing downloaded remove the tour
            // from both buckets. For example, Online with DownloadedBytes 0 removes it, while
            // Online with 500 bytes falls to the last branch and lands in downloadingNow. A status
            // that matches none of the three branches leaves both buckets as they were.
            if (change.PersistenceStatus is TourPersistenceStatus.Crash ||
                change.PersistenceStatus is TourPersistenceStatus.DeleteOrder ||
                change.PersistenceStatus is TourPersistenceStatus.Deleting ||
                (change.PersistenceStatus is TourPersistenceStatus.Online &&
                 change.PersistenceStatus.DownloadedBytes == 0)) {
                downloadingNow.Remove(change.Id);
                offline.Remove(change.Id);
            } else if (change.PersistenceStatus is TourPersistenceStatus.Offline ||
                       change.PersistenceStatus is TourPersistenceStatus.Deprecated) {
                // Offline and Deprecated tours leave downloadingNow and are stored in offline.
                ChangeTour(downloadingNow, offline, change);
            } else if ((change.PersistenceStatus is TourPersistenceStatus.Online && 
                        change.PersistenceStatus.DownloadedBytes > 0) ||
                       change.PersistenceStatus is TourPersistenceStatus.Order ||
                       change.PersistenceStatus is TourPersistenceStatus.Downloading) {
                // Partly downloaded, ordered or downloading tours leave offline and are stored in
                // downloadingNow.
                ChangeTour(offline, downloadingNow, change);
            }

            return new DownloadManagerState(downloadingNow, offline);
        }

        public static DownloadManagerState ReductorUnavailableTours(DownloadManagerState state, TourIsUnavailableForUser change) {
            var downloadingNow = state?.downloadingNowTours ?? new Dictionary<int, TourBadge>();
            var offline = state?.offlineTours ?? new Dictionary<int, TourBadge>();

            downloadingNow.Remove(change.TourId);
            offline.Remove(change.TourId);

            return new DownloadManagerState(downloadingNow, offline);
        }
        
        /// <summary>
        /// Only the offline bucket is searched, because the reducer never puts a Deprecated tour in
        /// downloadingNow.
        /// </summary>
        public TourBadge[] GetTourDeprecated()
            => offlineTours.Values
                .Where(tour => tour.PersistenceStatus is TourPersistenceStatus.Deprecated)
                .ToArray();

        private DownloadManagerState(Dictionary<int, TourBadge> downloadingNowTours, Dictionary<int, TourBadge> offlineTours) {
            this.downloadingNowTours = downloadingNowTours ?? new Dictionary<int, TourBadge>();
            this.offlineTours = offlineTours ?? new Dictionary<int, TourBadge>();
        }

        /// <summary>
        /// Removes the id from one bucket and inserts or overwrites it in the other, so each id
        /// sits in at most one bucket and keeps the latest badge.
        /// </summary>
        private static void ChangeTour(Dictionary<int, TourBadge> remove, Dictionary<int, TourBadge> add, TourBadge change) {
            remove.Remove(change.Id);
            if (add.ContainsKey(change.Id)) {
                add[change.Id] = change;
            } else {
                add.Add(change.Id, change);
            }
        }
    }
}
