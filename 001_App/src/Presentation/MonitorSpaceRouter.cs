using System;
using App.Gateways;
using App.Gateways.TourLauncher;
using App.Gateways.TourLauncher.Mappers;
using App.Gateways.TourLauncher.Vr;
using App.Presentation.ButtonsBarComponents;
using App.Presentation.Minimap;
using App.View;
using Core;
using Core.TourBuilder;
using Core.TourModules.RegularModule;
using Core.Utils.TourMetaDataDeserializing;
using TMPro;
using UiKit.Settings;
using UniRx;
using UnityEngine;
using Zenject;

namespace App.Presentation
{
    /// <summary>
    /// The monitor's screen: the lobby or the player with its bar, and the lobby's modal windows
    /// over them.
    /// </summary>
    public class MonitorSpaceRouter : MonoBehaviour
    {
        [Inject] private UltimateUiController ultimateUiController;
        [Inject] private UIController uiController;

        [SerializeField] private ButtonsBarPresenter buttonsBar;
        [SerializeField] private GameObject player;
        [SerializeField] private GameObject lockPanel;
        [SerializeField] private MonitorMinimapWrapper minimap;
        [SerializeField] private TMP_Text pointTitle;
        [SerializeField] private UiKit.Base.BaseView[] tourViews;
        [SerializeField] private TourLauncher tourLauncher;

        [SerializeField] private AuthFrame authFrame;
        [SerializeField] private UpdateFrame updateFrame;
        [SerializeField] private LaunchByIdFrame launchByIdFrame;
        [SerializeField] private GameObject settingsModal;
        [SerializeField] private SettingsView settingsView;

        [Inject] private CacheSupportAssetAccessor assets;
        [Inject] private ManipulatorVR manipulator;
        [Inject] private UiKit.Action.IActionTourInteractor actionTour;

        private CompositeDisposable playing = new CompositeDisposable();
        private readonly Subject<Unit> skipUpdate = new Subject<Unit>();
        private string updateLink;

        public IObservable<Unit> SkipUpdate => skipUpdate;

        public bool BannerLock
        {
            set => lockPanel.SetActive(value);
        }

        private void Awake()
        {
            authFrame.Close.Subscribe(_ => Hide(authFrame)).AddTo(this);
            authFrame.Success.Subscribe(_ => Hide(authFrame)).AddTo(this);
            updateFrame.IntentToDownload.Subscribe(_ => Application.OpenURL(updateLink)).AddTo(this);
            updateFrame.IntentToSkip.Subscribe(_ =>
            {
                Hide(updateFrame);
                skipUpdate.OnNext(Unit.Default);
            }).AddTo(this);
            launchByIdFrame.LaunchIntent.Subscribe(ultimateUiController.IntentToPlay).AddTo(this);
            launchByIdFrame.Close.Subscribe(_ => Hide(launchByIdFrame)).AddTo(this);
            settingsModal.GetComponent<ModalComponent>().Close.Subscribe(_ => CloseSettingsModal()).AddTo(this);
            // A tour action stops the tour for another one, which plays from the action's start
            // point once the stop is done.
            actionTour.LauchTourAsObservable().Subscribe(intent =>
            {
                Clear();
                Observable.NextFrame().Subscribe(_ =>
                {
                    tourLauncher.StartPoint = intent.startPoint;
                    ultimateUiController.IntentToPlay(intent.id);
                });
            }).AddTo(this);
        }

        private static void Show(Component content) => content.GetComponentInParent<ModalComponent>().gameObject.SetActive(true);

        private static void Hide(Component content) => content.GetComponentInParent<ModalComponent>().gameObject.SetActive(false);

        public void ToLobby()
        {
            player.SetActive(false);
            buttonsBar.gameObject.SetActive(true);
            buttonsBar.ShowLobbyBarScheme();
        }

        /// <summary>
        /// While a tour loads, no lobby window stays open and the bar is hidden.
        /// </summary>
        public void ToPrePlay()
        {
            Hide(authFrame);
            Hide(updateFrame);
            Hide(launchByIdFrame);
            CloseSettingsModal();
            buttonsBar.gameObject.SetActive(false);
        }

        public void ToPlay(ITourObject tourObject, TourMetaData meta)
        {
            player.SetActive(true);
            buttonsBar.gameObject.SetActive(true);
            buttonsBar.ShowPlayBarScheme(tourObject, meta);
            Join(tourObject, meta);
            // The tour's overlays, their tooltip and the views of their actions.
            foreach (var view in tourViews) view.Show();
        }

        /// <summary>
        /// The point's title and the minimap follow the tour: the marker shows the spectator's place
        /// in the box of the model and its yaw, the map the point's floor. A click on the map, or
        /// with the mouse on the scene, goes there. The headset's controllers and its own minimap
        /// are mapped to the tour too.
        /// </summary>
        private void Join(ITourObject tour, TourMetaData meta)
        {
            var box = tour.GetMeshBoundaries().Bounds;
            var spectator = tour.GetModule<RegularModule>().Spectator;
            var source = new MinimapDataSource(meta, assets.GetTexture);
            spectator.ObserveEveryValueChanged(s => s.Position)
                .Subscribe(p => source.MarkerPosition.Value = new Vector2((p.x - box.min.x) / box.size.x, (p.z - box.min.z) / box.size.z))
                .AddTo(playing);
            spectator.ObserveEveryValueChanged(s => s.Rotation).Subscribe(r => source.MarkerRotation.Value = r.eulerAngles.y).AddTo(playing);
            Show(tour.CurrentTourPoint);
            tour.Point.Subscribe(Show).AddTo(playing);
            source.Click
                .Select(v => (new Vector2(box.min.x + v.x * box.size.x, box.min.z + v.y * box.size.z), source.Floor.Value))
                .Subscribe(tour.RawPoint2D.OnNext)
                .AddTo(playing);
            minimap.DataSource.Value = source;
            TvMapper.Map(tour, playing);
            manipulator.minimap.Value = new MinimapDataSource(meta, assets.GetTexture);
            VrMapper.Map(tour, manipulator, ref playing);

            void Show(TourPoint point)
            {
                pointTitle.text = point.Title;
                source.Floor.Value = point.Floor;
            }
        }

        public void Clear()
        {
            playing.Clear();
            minimap.DataSource.Value = null;
            manipulator.minimap.Value = null;
            foreach (var view in tourViews) view.Hide();
            player.SetActive(false);
            buttonsBar.gameObject.SetActive(false);
        }

        public void OpenAuthModal() => Show(authFrame);

        public void CloseAuthModalIfOpened() => Hide(authFrame);

        public void OpenUpdateModal(bool critical, string message, string link)
        {
            updateLink = link;
            updateFrame.Message = message;
            updateFrame.IsCritical = critical;
            Show(updateFrame);
        }

        public void OpenLaunchByIdModal() => Show(launchByIdFrame);

        public void OpenSettingsModal()
        {
            if (settingsModal.activeSelf) return;
            settingsModal.SetActive(true);
            settingsView.Show();
        }

        private void CloseSettingsModal()
        {
            settingsView.Hide();
            settingsModal.SetActive(false);
        }

        /// <summary>
        /// The settings' way to the download manager, whose ClickReturnToSettings comes back.
        /// </summary>
        public void OpenDownloadManager()
        {
            CloseSettingsModal();
            uiController.ShowWindow<DownloadManagerView>();
        }
    }
}
