/*
 * Shows the download manager window, with tours split into three groups: downloading now,
 * available for update and offline. Show subscribes Render to the presenter's state stream, and
 * Hide drops that subscription. Each Render rebuilds every group from the state. It reuses pooled
 * element views and subscribes to each element's buttons, and those buttons dispatch intents back
 * to the presenter. The click handlers below read the presenter's current state to build the bulk
 * intents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Intent;
using App.Presentation;
using App.State;
using App.View.DownloadManager;
using Domain.Entities;
using TMPro;
using UniRx;
using UnityEngine;
using Zenject;

namespace App.View
{
    /// <summary>
    /// Отображает менеджер загрузки
    /// </summary>
    public class DownloadManagerView : BaseView
    {
        /// <summary>
        /// Supplies the state stream that drives Render and receives every intent this view
        /// dispatches.
        /// </summary>
        [Inject] private DownloadManagerPresenter presenter;
        [Inject] private UIController interfaceController;
        
        [SerializeField] private GameObject downloadingNowGroup;
        [SerializeField] private GameObject availableUpdateGroup;
        [SerializeField] private GameObject offlineGroup;
        
        [SerializeField] private DownloadManagerElementUI prefab;
        [SerializeField] private Transform parentDownloadingNow;
        [SerializeField] private Transform parentAvailableForUpdate;
        [SerializeField] private Transform parentOffline;

        [SerializeField] private GameObject managerIsEmpty;
        [SerializeField] private TextMeshProUGUI downloadingSize;
        [SerializeField] private TextMeshProUGUI availableForUpdateSize;
        [SerializeField] private TextMeshProUGUI offlineSize;
        
        /// <summary>
        /// Pooled element views, one list per group. Render only writes indices below the current
        /// tour count, so any extra pooled elements keep their old content.
        /// </summary>
        private readonly List<DownloadManagerElementUI> downloadingNowElementsList = new List<DownloadManagerElementUI>();
        private readonly List<DownloadManagerElementUI> availableForUpdateElementsList = new List<DownloadManagerElementUI>();
        private readonly List<DownloadManagerElementUI> offlineElementsList = new List<DownloadManagerElementUI>();

        /// <summary>
        /// Holds the single subscription to the presenter's state. It lives from Show until Hide.
        /// </summary>
        private UniRx.CompositeDisposable disposablePresenter = new UniRx.CompositeDisposable();
        /// <summary>
        /// Holds the button subscriptions of the current elements. Each Render clears it before
        /// subscribing again, so a click dispatches one intent and not one per past render.
        /// </summary>
        private UniRx.CompositeDisposable disposableViewElement = new UniRx.CompositeDisposable();

        public override void Show()
        {
            this.gameObject.SetActive(true);
            // Every Show adds a subscription and only Hide clears it, so Show and Hide must
            // alternate or each state change is rendered twice.
            Subscribe(presenter.State);
        }

        public override void Hide()
        {
            this.gameObject.SetActive(false);
            Unsubscribe();
        }

        protected void Subscribe(IObservable<DownloadManagerState> obs)
        {
            obs.Subscribe(Render).AddTo(disposablePresenter);
        }

        protected void Unsubscribe()
        {
            disposablePresenter.Clear();
            disposableViewElement.Clear();
        }

        private void Render(DownloadManagerState state)
        {
            // Old element subscriptions go first, even when the state is null. With a null state
            // the groups keep their last look but their buttons no longer dispatch anything.
            disposableViewElement.Clear();
            if (state == null) return;
            //Downloading now
            if (state.downloadingNowTours.Count == 0)
            {
                downloadingNowGroup.SetActive(false);
            }
            else
            {
                downloadingNowGroup.SetActive(true);
                // The loop below indexes the list up to the tour count, so after this call the
                // list must hold at least that many elements.
                CreatePrefabs(downloadingNowElementsList, prefab, parentDownloadingNow,
                    state.downloadingNowTours.Count);
                var downloadingNowTours = state.downloadingNowTours.Values.ToArray();

                for (int i = 0; i < downloadingNowTours.Length; i++)
                {
                    //Add elements
                    downloadingNowElementsList[i].SetActiveBorder(i != downloadingNowTours.Length - 1); //Установка границы
                    downloadingNowElementsList[i].SetDownloadingTour(downloadingNowTours[i]);
                    downloadingNowElementsList[i].MainObserve().Subscribe(CancelDownloadAndDeleteTour)
                        .AddTo(disposableViewElement);
                    // The extra button resumes an online tour. It pauses a downloading tour, or a
                    // queued one that already has bytes. A queued tour with 0 bytes, or any other
                    // status, gets no extra-button subscription.
                    switch (downloadingNowTours[i].PersistenceStatus)
                    {
                        case TourPersistenceStatus.Online _:
                            downloadingNowElementsList[i].AdditionalObserve().Subscribe(ResumeTour)
                                .AddTo(disposableViewElement);
                            break;
                        case TourPersistenceStatus.Downloading _:
                        case TourPersistenceStatus.Order _ when downloadingNowTours[i].PersistenceStatus.DownloadedBytes > 0:
                            downloadingNowElementsList[i].AdditionalObserve().Subscribe(PauseTour)
                                .AddTo(disposableViewElement);
                            break;
                    }
                }

                // The full tour size is summed, not the bytes already downloaded, and unknown
                // statuses count 0. For example, tours of 100 and 250 bytes give "2 (" +
                // SizeToString(350) + ")".
                long downloadingNowSize = downloadingNowTours.Select(tour =>
                {
                    switch (tour.PersistenceStatus)
                    {
                        case TourPersistenceStatus.Online online: return online.TourSizeInBytes;
                        case TourPersistenceStatus.Order order: return order.TourSizeInBytes;
                        case TourPersistenceStatus.Downloading downloading: return downloading.TourSizeInBytes;
                        default: return 0L;
                    }
                }).Sum();
                downloadingSize.text = $"{downloadingNowTours.Length} ({TourSize.SizeToString(downloadingNowSize)})";
            }

            //Available for update
            var availableForUpdateTours = state.GetTourDeprecated();
            if (availableForUpdateTours.Length == 0)
            {
                availableUpdateGroup.SetActive(false);
            }
            else
            {
                availableUpdateGroup.SetActive(true);
                CreatePrefabs(availableForUpdateElementsList, prefab, parentAvailableForUpdate,
                    availableForUpdateTours.Length);
                for (int i = 0; i < availableForUpdateTours.Length; i++)
                {
                    availableForUpdateElementsList[i].SetUpdateTour(availableForUpdateTours[i]);
                    availableForUpdateElementsList[i]
                        .SetActiveBorder(i != availableForUpdateTours.Length - 1); //Установка границы
                    availableForUpdateElementsList[i].MainObserve().Subscribe(UpdateTour)
                        .AddTo(disposableViewElement);
                }

                // This group sums the bytes already downloaded, unlike the group above.
                long availableForUpdateSize = availableForUpdateTours.Select(tour =>
                    tour.PersistenceStatus.DownloadedBytes).Sum();
                this.availableForUpdateSize.text =
                    $"{availableForUpdateTours.Length} ({TourSize.SizeToString(availableForUpdateSize)})";
            }

            //Offline
            if (state.offlineTours.Count == 0)
            {
                offlineGroup.SetActive(false);
            }
            else
            {
                offlineGroup.SetActive(true);
                CreatePrefabs(offlineElementsList, prefab, parentOffline, state.offlineTours.Count);
                var offlineTour = state.offlineTours.Values.ToArray();

                for (int i = 0; i < offlineTour.Length; i++)
                {
                    //Add elements
                    offlineElementsList[i].SetOfflineTour(offlineTour[i]);
                    offlineElementsList[i].SetActiveBorder(i != offlineTour.Length - 1); //Установка границы
                    offlineElementsList[i].MainObserve().Subscribe(DeleteTour).AddTo(disposableViewElement);
                }

                long offlineSize = offlineTour.Select(tour => tour.PersistenceStatus.DownloadedBytes).Sum();
                this.offlineSize.text = $"{offlineTour.Length} ({TourSize.SizeToString(offlineSize)})";
            }

            //Is empty
            managerIsEmpty.SetActive(state.downloadingNowTours.Count == 0 && state.offlineTours.Count == 0);
        }

        private void CancelDownloadAndDeleteTour(int tourId) =>
            presenter.Dispatch(new DownloadManagerIntent.CancelAndDelete(tourId));
        private void DeleteTour(int tourId) => presenter.Dispatch(new DownloadManagerIntent.Delete(tourId));
        private void UpdateTour(int tourId) => presenter.Dispatch(new DownloadManagerIntent.Update(tourId));
        private void PauseTour(int tourId) => presenter.Dispatch(new DownloadManagerIntent.Pause(tourId));
        private void ResumeTour(int tourId) => presenter.Dispatch(new DownloadManagerIntent.Resume(tourId));
        
        #region Click
        public void ClickCancelDownloadAndDeleteTourAll()
        {
            // Until the presenter has a state value, the bulk actions do nothing.
            if(!presenter.State.HasValue) return;
            presenter.Dispatch(new DownloadManagerIntent.CancelAndDeleteAll(
                toursId: presenter.State.Value.downloadingNowTours.Keys.ToArray()));
        }
        
        public void ClickDeleteAll()
        {
            if(!presenter.State.HasValue) return;
            presenter.Dispatch(new DownloadManagerIntent.DeleteAll(
                toursId: presenter.State.Value.offlineTours.Keys.ToArray()));
        }
        
        public void ClickUpdateAll()
        {
            if(!presenter.State.HasValue) return;
            var tours = presenter.State.Value.GetTourDeprecated();
            // An update-all intent with no ids is never sent.
            if(tours == null || tours.Length == 0) return;
            presenter.Dispatch(new DownloadManagerIntent.UpdateAll(tours.Select(tour => tour.Id).ToArray()));
        }

        public void ClickClose()
        {
            interfaceController.CloseAllOpenedWindows();
        }

        public void ClickReturnToSettings()
        {
            // This window closes first. If no router is in the scene, the settings modal is simply
            // not opened.
            interfaceController.CloseWindow<DownloadManagerView>(this);
            FindObjectOfType<MonitorSpaceRouter>()?.OpenSettingsModal();
        }

        #endregion
    }
}
