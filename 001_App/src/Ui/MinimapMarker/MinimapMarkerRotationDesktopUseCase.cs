/*
 * Publishes the spectator's yaw in degrees for the minimap marker while a tour plays. The
 * constructor follows the launched-tour status for the object's lifetime. On Playing it polls the
 * regular module's spectator rotation every frame and pushes eulerAngles.y on each change, and on
 * NothingIsHappening it drops that subscription. Other statuses change nothing.
 */
using System;
using Core.TourBuilder;
using Domain.Entities;
using Domain.UseCases.CoreCases;
using UiKit.MinimapMarker;
using UniRx;
using UnityEngine;

namespace App.Ui.MinimapMarker
{
    /// <inheritdoc cref="IMinimapMarkerRotationUseCase" />
    public class MinimapMarkerRotationDesktopUseCase : IMinimapMarkerRotationUseCase
    {
        private readonly Subject<float> subjectMinimapRotation = new();
        private readonly CompositeDisposable disposable = new();

        public MinimapMarkerRotationDesktopUseCase(GetLaunchedTour getLaunchedTour)
        {
            getLaunchedTour.Observe().Subscribe(HandleTourStatus);
        }

        /// <summary>
        /// An explicit implementation, so callers reach the stream only through the interface. It
        /// emits nothing until a tour plays.
        /// </summary>
        IObservable<float> IMinimapMarkerRotationUseCase.Observe() => subjectMinimapRotation;

        private void HandleTourStatus(TourLaunchStatus status)
        {
            switch (status)
            {
                case TourLaunchStatus.Playing playing:
                    HandlePlayingTourStatus(playing);
                    break;
                case TourLaunchStatus.NothingIsHappening _:
                    HandleStoppingTourStatus();
                    break;
            }
        }

        private void HandlePlayingTourStatus(TourLaunchStatus.Playing playing)
        {
            playing.TourObject
                .GetModule<Core.TourModules.RegularModule.RegularModule>()
                .Spectator
                .ObserveEveryValueChanged(spectator => spectator.Rotation)
                .Subscribe(rot => subjectMinimapRotation.OnNext(rot.eulerAngles.y))
                .AddTo(disposable);
        }

        private void HandleStoppingTourStatus()
        {
            disposable.Clear();
        }
    }
}
