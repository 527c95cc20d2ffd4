/*
 * Models a tour's persistence state as nested subclasses of one abstract base whose private
 * constructor stops outside code from adding states. Every state carries DownloadedBytes, and most
 * also add a tour size. Value equality needs the same runtime type and the same DownloadedBytes,
 * then a per-state check through EqualsValue. Order remembers the state it was made from, so
 * GetRevertedStatus can step back to it.
 */
using System;

namespace Domain.Entities
{
    public abstract class TourPersistenceStatus
    {
        public readonly long DownloadedBytes;

        /// <summary>
        /// States that call base() or base(0), such as Crash and Deleting, always have
        /// DownloadedBytes 0.
        /// </summary>
        private TourPersistenceStatus(long downloadedBytes = 0)
        {
            DownloadedBytes = downloadedBytes;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (!(obj is TourPersistenceStatus))
            {
                return false;
            }

            // Exact runtime type match, so an Order never equals an Online even when the byte
            // counts are the same.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            var that = (TourPersistenceStatus) obj;

            if (that.DownloadedBytes != DownloadedBytes)
            {
                return false;
            }

            // Runs the subclass check only after type and DownloadedBytes match, so it compares
            // only the remaining fields.
            return EqualsValue(that);
        }

        protected abstract bool EqualsValue(TourPersistenceStatus obj);

        public class Online : TourPersistenceStatus
        {
            public readonly long TourSizeInBytes;

            public Online(long downloadedBytes = default, long tourSizeInBytes = default) : base(downloadedBytes)
            {
                this.TourSizeInBytes = tourSizeInBytes;
            }

            protected override bool EqualsValue(TourPersistenceStatus obj)
            {
                // The base has already matched the type, so this pattern only casts before
                // TourSizeInBytes is compared.
                return obj is Online that
                       && TourSizeInBytes == that.TourSizeInBytes;
            }
        }

        public class Order : TourPersistenceStatus
        {
            /// <summary>
            /// The state this order was created from, kept for GetRevertedStatus and for equality.
            /// </summary>
            private readonly TourPersistenceStatus origin;
            public readonly long TourSizeInBytes;

            public Order(Online origin) : base(origin.DownloadedBytes)
            {
                this.origin = origin;
                TourSizeInBytes = origin.TourSizeInBytes;
            }

            public Order(Crash origin) : base(origin.DownloadedBytes)
            {
                this.origin = origin;
                TourSizeInBytes = origin.TourSizeInBytes;
            }

            /// <summary>
            /// Progress restarts at 0 and the target becomes the post-update size; Deprecated(500,
            /// 800) yields an Order with DownloadedBytes 0 and TourSizeInBytes 800.
            /// </summary>
            public Order(Deprecated origin) : base(0)
            {
                this.origin = origin;
                TourSizeInBytes = origin.TargetSizeAfterUpdate;
            }

            /// <summary>
            /// A Crash origin becomes Online with the crash's size and its DownloadedBytes, which
            /// is always 0 for Crash; an Online or Deprecated origin comes back as the same
            /// instance.
            /// </summary>
            public TourPersistenceStatus GetRevertedStatus()
            {
                if (origin is Crash crash)
                {
                    return new Online(crash.DownloadedBytes, crash.TourSizeInBytes);
                }

                return origin;
            }

            protected override bool EqualsValue(TourPersistenceStatus obj)
            {
                // Also compares origins, so two orders made from different previous states are
                // unequal even when their sizes match.
                return obj is Order that
                       && TourSizeInBytes == that.TourSizeInBytes
                       && origin.Equals(that.origin);
            }
        }

        public class Deprecated : TourPersistenceStatus
        {
            public readonly long TargetSizeAfterUpdate;

            public Deprecated(long downloadedBytes, long targetSizeAfterUpdate) : base(downloadedBytes)
            {
                this.TargetSizeAfterUpdate = targetSizeAfterUpdate;
            }

            protected override bool EqualsValue(TourPersistenceStatus obj)
            {
                return obj is Deprecated that
                       && TargetSizeAfterUpdate == that.TargetSizeAfterUpdate;
            }
        }

        public class Downloading : TourPersistenceStatus
        {
            public readonly long TourSizeInBytes;

            public Downloading(long downloadedBytes, long tourSizeInBytes) : base(downloadedBytes)
            {
                TourSizeInBytes = tourSizeInBytes;
            }

            protected override bool EqualsValue(TourPersistenceStatus obj)
            {
                return obj is Downloading that
                       && TourSizeInBytes == that.TourSizeInBytes;
            }

            public override string ToString()
            {
                return string.Format("TourPersistenceStatus::Downloading(downloadedBytes = {0}, tourSizeInBytes = {1})",
                    DownloadedBytes, TourSizeInBytes);
            }
        }

        public class Crash : TourPersistenceStatus
        {
            public readonly string Reason;
            public readonly long TourSizeInBytes;

            /// <summary>
            /// Calls base(), so DownloadedBytes is 0 whatever was downloaded before.
            /// </summary>
            public Crash(string reason, long tourSizeInBytes) : base()
            {
                this.Reason = reason;
                TourSizeInBytes = tourSizeInBytes;
            }

            protected override bool EqualsValue(TourPersistenceStatus obj)
            {
                return obj is Crash that
                       && Reason == that.Reason
                       && TourSizeInBytes == that.TourSizeInBytes;
            }
        }

        public class Offline : TourPersistenceStatus
        {
            /// <summary>
            /// The tour size is passed to the base as DownloadedBytes and there is no separate size
            /// field, so two Offline states are equal only when these sizes match.
            /// </summary>
            public Offline(long tourSizeInBytes) : base(tourSizeInBytes)
            {
            }

            protected override bool EqualsValue(TourPersistenceStatus obj)
            {
                return obj is Offline;
            }
        }

        public class DeleteOrder : TourPersistenceStatus
        {
            public DeleteOrder() : base()
            {
            }

            /// <summary>
            /// Carries no data beyond DownloadedBytes 0, so every DeleteOrder equals every other;
            /// Deleting behaves the same way.
            /// </summary>
            protected override bool EqualsValue(TourPersistenceStatus obj)
            {
                return obj is DeleteOrder;
            }
        }

        public class Deleting : TourPersistenceStatus
        {
            public Deleting() : base()
            {
            }

            protected override bool EqualsValue(TourPersistenceStatus obj)
            {
                return obj is Deleting;
            }
        }
    }
}
