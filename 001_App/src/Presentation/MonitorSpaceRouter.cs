using System;
using App.Presentation.ButtonsBarComponents;
using Core;
using Core.Utils.TourMetaDataDeserializing;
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

        [SerializeField] private ButtonsBarPresenter buttonsBar;
        [SerializeField] private GameObject player;
        [SerializeField] private GameObject lockPanel;

        [SerializeField] private AuthFrame authFrame;
        [SerializeField] private UpdateFrame updateFrame;
        [SerializeField] private LaunchByIdFrame launchByIdFrame;
        [SerializeField] private GameObject settingsModal;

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
            settingsModal.SetActive(false);
            buttonsBar.gameObject.SetActive(false);
        }

        public void ToPlay(ITourObject tourObject, TourMetaData meta)
        {
            player.SetActive(true);
            buttonsBar.gameObject.SetActive(true);
            buttonsBar.ShowPlayBarScheme(tourObject, meta);
        }

        public void Clear()
        {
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

        public void OpenSettingsModal() => settingsModal.SetActive(true);
    }
}
