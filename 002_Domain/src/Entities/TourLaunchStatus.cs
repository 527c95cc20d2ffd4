/*
 * States of a tour launch, modelled as nested subclasses of one base class that consumers tell
 * apart by type pattern matching. LaunchTour moves the status from NothingIsHappening through
 * GettingMeta and Launching to Playing. StopLaunchedTour then moves it from Playing through
 * Stopping back to NothingIsHappening. MetaNotFound, UnableToReadMeta and FailedToLaunchTour are
 * the failure states, recorded through SetAsTrouble, and each carries what went wrong.
 */
using System;
using Core;
using Core.Utils.TourMetaDataDeserializing;

namespace Domain.Entities
{
    public class TourLaunchStatus
    {
        /// <summary>
        /// Idle state, and the only one from which LaunchTour will begin a launch and to which
        /// StopLaunchedTour returns.
        /// </summary>
        public class NothingIsHappening : TourLaunchStatus
        {
        }

        /// <summary>
        /// Set before any metadata lookup starts, so a second LaunchTour call made in the meantime
        /// is rejected.
        /// </summary>
        public class GettingMeta : TourLaunchStatus
        {
        }

        /// <summary>
        /// Set once metadata is parsed and a resolution chosen, before the launcher is awaited.
        /// </summary>
        public class Launching : TourLaunchStatus
        {
            public readonly TourMetaData Meta;
            /// <summary>
            /// Always one of Meta.Resolutions, the one closest to the requested target.
            /// </summary>
            public readonly int Resolution;

            public Launching(TourMetaData meta, int resolution)
            {
                Meta = meta;
                Resolution = resolution;
            }
        }

        /// <summary>
        /// Holds the tour object returned by the launcher; StopLaunchedTour acts only from this
        /// state, and DollhouseUseCase reads its module from TourObject.
        /// </summary>
        public class Playing : TourLaunchStatus
        {
            public readonly TourMetaData Meta;
            public readonly int Resolution;
            public readonly ITourObject TourObject;

            public Playing(TourMetaData meta, int resolution, ITourObject tourObject)
            {
                Meta = meta;
                Resolution = resolution;
                TourObject = tourObject;
            }
        }

        /// <summary>
        /// Set via SetAsTrouble when both local and server lookups fail; Message holds the server's
        /// error.
        /// </summary>
        public class MetaNotFound : TourLaunchStatus
        {
            public readonly int TourId;
            public string Message;

            public MetaNotFound(int tourId, string message)
            {
                TourId = tourId;
                Message = message;
            }
        }

        /// <summary>
        /// Carries over the Playing fields unchanged while the launcher's Stop is awaited.
        /// </summary>
        public class Stopping : TourLaunchStatus
        {
            public readonly TourMetaData Meta;
            public readonly int Resolution;
            public readonly ITourObject TourObject;

            public Stopping(TourMetaData meta, int resolution, ITourObject tourObject)
            {
                Meta = meta;
                Resolution = resolution;
                TourObject = tourObject;
            }
        }

        /// <summary>
        /// Cause is whatever was thrown while reading configuration or deserializing the raw
        /// metadata.
        /// </summary>
        public class UnableToReadMeta : TourLaunchStatus
        {
            public readonly Exception Cause;

            public UnableToReadMeta(Exception cause)
            {
                Cause = cause;
            }
        }

        /// <summary>
        /// Cause is the exception thrown by the launcher's Launch.
        /// </summary>
        public class FailedToLaunchTour : TourLaunchStatus
        {
            public readonly Exception Cause;

            public FailedToLaunchTour(Exception cause)
            {
                Cause = cause;
            }
        }
    }
}
