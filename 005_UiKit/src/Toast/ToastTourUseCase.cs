/*
 * Turns errors from a running tour into error toasts. A Playing status subscribes to that tour's
 * error stream and pushes each exception's message as an error toast. A NothingIsHappening status
 * clears those subscriptions, and any other status changes nothing.
 */
using System;
using Domain.Entities;
using Domain.UseCases.CoreCases;
using UniRx;

namespace UiKit.Toast
{
    public class ToastTourUseCase
    {
        private readonly CompositeDisposable disposable = new();
        private readonly Subject<Toast> toastSubject = new();

        public ToastTourUseCase(GetLaunchedTour getLaunchedTour)
        {
            getLaunchedTour.Observe()
                .Subscribe(HandleTourStatus);
        }

        public IObservable<Toast> Observe() => toastSubject;

        private void HandleTourStatus(TourLaunchStatus status)
        {
            switch (status)
            {
                case TourLaunchStatus.Playing playing:
                    HandlePlayingTourStatus(playing);
                    break;
                case TourLaunchStatus.NothingIsHappening:
                    HandleStoppingTourStatus();
                    break;
            }
        }

        private void HandleStoppingTourStatus()
        {
            // Clear disposes the error subscriptions but leaves the container usable, so a later
            // Playing status can add new ones.
            disposable.Clear();
        }

        private void HandlePlayingTourStatus(TourLaunchStatus.Playing playing)
        {
            playing.TourObject.ErrorObservable
                .Subscribe(exception =>
                {
                    // ErrorToast is called without a duration, so it uses its Short default of two
                    // seconds.
                    toastSubject.OnNext(Toast.ErrorToast(exception.Message));
                })
                .AddTo(disposable);
        }
    }
}
