/*
 * Closes a view whenever the playing tour reports a point. TourPointUseCase relays points from the
 * PointHandlerModule of the playing tour into its own subject. While enabled, CloseAction calls
 * ClickClose on its view for each relayed point. The injected use case must be set before OnEnable
 * runs.
 */
using Core.TourBuilder;
using Domain.Entities;
using Domain.UseCases.CoreCases;
using System;
using UiKit.Base;
using UiKit.Zenject;
using UniRx;
using UnityEngine;
using Zenject;

namespace UiKit.Action
{
    public class CloseAction : MonoBehaviour, INeedInjectBeforeUse
    {
        [Inject]
        private TourPointUseCase tourPointUseCase;
        [SerializeField] BaseView view;

        private readonly CompositeDisposable disposable = new CompositeDisposable();

        /// <summary>
        /// A subscription is made on each enable and cleared on disable, so a component that is
        /// re-enabled keeps one subscription.
        /// </summary>
        private void OnEnable()
        {
            tourPointUseCase.TourPointAsObservable()
                .Subscribe((point) =>
                {
                    view.ClickClose();
                })
                .AddTo(disposable);
        }

        private void OnDisable()
        {
            disposable.Clear();
        }
    }

    public class TourPointUseCase
    {
        private readonly Subject<TourPoint> tourPointSubject = new Subject<TourPoint>();
        private readonly CompositeDisposable disposable = new CompositeDisposable();

        public IObservable<TourPoint> TourPointAsObservable() => tourPointSubject;

        public TourPointUseCase(GetLaunchedTour getLaunchedTour)
        {
            getLaunchedTour.Observe()
                           .Subscribe(HandleTourStatus);
        }

        /// <summary>
        /// Playing subscribes to the tour's module, and NothingIsHappening drops those
        /// subscriptions; other statuses change nothing.
        /// </summary>
        private void HandleTourStatus(TourLaunchStatus status)
        {
            switch (status)
            {
                case TourLaunchStatus.Playing playing:

                    HandlePlayingTourStatus(playing);
                    break;
                case TourLaunchStatus.NothingIsHappening nothing:
                    disposable.Clear();
                    break;
            }
        }

        private void HandlePlayingTourStatus(TourLaunchStatus.Playing playing)
        {
            // A tour without a PointHandlerModule relays no points, so no view is closed.
            var pointHandlerModule = playing.TourObject.GetModule<App.Gateways.TourLauncher.PointHandlerModule>();

            if(pointHandlerModule != null)
            {
                pointHandlerModule.AsObservable()
                    .Subscribe(point=> 
                    {
                        tourPointSubject.OnNext(point);
                    })
                    .AddTo(disposable);
            }
        }
    }
}
