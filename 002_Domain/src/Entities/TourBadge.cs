/*
 * Immutable tour summary whose equality checks id, title, preview and update time, with a
 * one-second tolerance on time, and ignores persistence status. CopyWithChangedStatus builds a
 * badge that differs only in status.
 */
using System;

namespace Domain.Entities
{
    public struct TourBadge
    {
        public readonly int Id;
        public readonly string Title;
        public readonly string Preview;
        public readonly DateTime Updated;
        public readonly TourPersistenceStatus PersistenceStatus;

        public TourBadge(int id, string title, string preview, TourPersistenceStatus persistenceStatus, DateTime updated)
        {
            Id = id;
            Title = title;
            Preview = preview;
            // A null status becomes Online with zero bytes downloaded and a zero size, so a
            // constructed badge never has a null status.
            PersistenceStatus = persistenceStatus ?? new TourPersistenceStatus.Online();
            Updated = updated;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (obj.GetType() != typeof(TourBadge))
            {
                return false;
            }

            var that = (TourBadge) obj;

            if (that.Id != Id)
            {
                return false;
            }

            if (that.Title != Title)
            {
                return false;
            }

            if (that.Preview != Preview)
            {
                return false;
            }

            // PersistenceStatus is not compared, so badges that differ only in status are equal.
            if (CompareUpdated(this, that) != 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns 1 or -1 only when the UTC gap exceeds one second; for example, 10:00:01.5
        /// against 10:00:00 gives 1, while a gap of exactly 1.0 seconds gives 0.
        /// </summary>
        public static int CompareUpdated(TourBadge our, TourBadge their)
        {
            var delta = our.Updated.ToUniversalTime() - their.Updated.ToUniversalTime();
            if (delta.TotalSeconds > 1)
            {
                return 1;
            }

            if (delta.TotalSeconds < -1)
            {
                return -1;
            }

            return 0;
        }

        public TourBadge CopyWithChangedStatus(TourPersistenceStatus status)
        {
            return new TourBadge(Id, Title, Preview, status, Updated);
        }
    }
}
