/*
 * Launches a tour. It picks online or offline metadata loading and moves the shared playing status
 * through Launching and then Playing or NotPlaying. It stores the metadata as the current one and
 * then hands over to the launcher service. Failures while loading metadata or while launching
 * reset the status to NotPlaying and surface as a MessageException with a localized reason.
 */
namespace Domain.UseCases.Playing
{
    using System;
    using System.Threading;

    using Core;
    using Core.Utils.TourMetaDataDeserializing;

    using Domain.Contracts.Cache;
    using Domain.Contracts.Legacy;
    using Domain.Entities;
    using Domain.UseCases.Api.Server;

    using UniRx.Async;

    using UnityEngine;

    [Obsolete("LMA 7828")]
    public class LaunchTourUseCase
    {
        private readonly ITourLauncherService tourLauncherService;

        private readonly ITourStateObservableRepository playingState;

        private readonly ICurrentMetaRepository currentMetaRepository;

        private readonly GetTourMeta getTourMeta;
        private readonly ITourCacheRecord tourCacheRecords;

        public LaunchTourUseCase(ITourLauncherService tourLauncherService, ITourStateObservableRepository playingState, ICurrentMetaRepository currentMetaRepository, GetTourMeta tourMeta, ITourCacheRecord tourCacheRecords)
        {
            this.tourLauncherService = tourLauncherService;
            this.playingState = playingState;
            this.currentMetaRepository = currentMetaRepository;
            this.getTourMeta = tourMeta;
            this.tourCacheRecords = tourCacheRecords;
        }

        public enum LaunchMode { Online, Offline}

        public UniTask<ITourObject> ExecuteAsync(int tourId, CancellationToken cancellationToken = default)
        {
            var cache = this.tourCacheRecords.Get(tourId);

            // The mode is Offline only when a cache record exists and is marked offline. No
            // record, or an online record, means Online.
            var mode = cache == null || !cache.Value.IsOffline ? LaunchMode.Online : LaunchMode.Offline;

            return this.ExecuteAsync(tourId, mode, cancellationToken);
        }

        public async UniTask<ITourObject> ExecuteAsync(int tourId, LaunchMode mode, CancellationToken cancellationToken = default)
        {
            // Set before any await, so observers see Launching while the metadata loads.
            this.playingState.Set(TourPlayingStatus.Launching);
            TourMetaData result;
            try
            {
                switch (mode)
                {
                    case LaunchMode.Online:
                        result = await this.getTourMeta.FromServerAsync(tourId);
                        break;
                    case LaunchMode.Offline:
                    // Offline, and any other value, reads the metadata from the cache.
                    default:
                        result = await this.getTourMeta.FromCache(tourId);
                        break;
                }
            }
            catch (MessageException)
            {
                // A MessageException is already user-facing, e.g. the tour-does-not-exist error
                // from GetTourMeta, so it is rethrown unchanged after the reset.
                this.playingState.Set(TourPlayingStatus.NotPlaying);
                throw;
            }
            catch (VelvovexErrorException e)
            {
                this.playingState.Set(TourPlayingStatus.NotPlaying);
                // The server's error message is wrapped into the launch-failure text.
                throw new MessageException(R.TourCannotBeLaunched_f, e.Message);
            }
            catch (NetworkException)
            {
                this.playingState.Set(TourPlayingStatus.NotPlaying);
                throw new MessageException(R.TourCannotBeLaunched_f, Localization.Localized(R.NoInternetConnectionMessage));
            }
            catch (Exception e)
            {
                // Any other failure is logged and reported as a metadata error. This handler must
                // stay after the specific ones, or it would catch their exceptions first.
                Debug.LogException(e);
                this.playingState.Set(TourPlayingStatus.NotPlaying);
                throw new MessageException(R.TourCannotBeLaunched_f, Localization.Localized(R.MetadataError));
            }
            // The tour id and metadata are recorded before the status turns Playing and the
            // launcher is called.
            this.playingState.TourId = result.Id;
            this.currentMetaRepository.Set(result);
            try
            {
                this.playingState.Set(TourPlayingStatus.Playing);
                return await this.tourLauncherService.Launch();
            }
            catch (Exception e)
            {
                // A launcher failure undoes the Playing status set just above.
                this.playingState.Set(TourPlayingStatus.NotPlaying);
                Debug.LogException(e);
                throw new MessageException(R.TourCannotBeLaunched_f, Localization.Localized(R.LauncherError));
            }

        }

    }
}
