/*
 * Drives the app between the lobby and tour playback through the front-space and monitor-space
 * routers, the camera box and the tour use cases, and tracks progress in the state property. Start
 * puts the UI into the lobby, wires update skipping, the interruption spinner and the Escape key,
 * then checks for an app update. IntentToPlay launches a tour and falls back to IntentToLobby on
 * any exception. IntentToLobby stops the tour and picks a lobby panel from the tour presenter's
 * state.
 */
using System;
using App.Gateways.TourLauncher;
using App.View;
using Core;
using Core.Utils.TourMetaDataDeserializing;
using Domain;
using Domain.Contracts.Legacy;
using Domain.Entities;
using Domain.UseCases;
using Domain.UseCases.Playing;
using UniRx;
using UniRx.Async;
using UniRx.Triggers;
using UnityEngine;
using Zenject;

namespace App.Presentation
{
    public class UltimateUiController : MonoBehaviour
    {
        public enum ScreenMode
        {
            Fullscreen,
            Windowed,
        }
        
        public enum State
        {
            ToPlay,
            Play,
            ToLobby,
            Lobby
        }

        /// <summary>
        /// Observable flow state; starts at Lobby, set to ToPlay and Play by IntentToPlay and to
        /// ToLobby and Lobby by IntentToLobby.
        /// </summary>
        public ReactiveProperty<State> state = new ReactiveProperty<State>(State.Lobby);

        public bool StateIs(State value) => state.Value == value;

        [Inject]
        private FrontSpaceRouter frontSpace;

        [Inject]
        private MonitorSpaceRouter monitorSpace;
	
        [SerializeField]
        private Violation.CamBoxController camBoxController;

        [Inject]
        private LaunchTourUseCase launchTourUseCase;

        [Inject]
        private ICurrentMetaRepository currentMetaRepository;

        [Inject]
        private StopTourUseCase stopTourUseCase;

        [Inject]
        private UIController uiController;

        [Inject]
        private TourPresenter tourPresenter;

        [Inject]
        private AppUpdateUseCase updateUseCase;
        
        [Inject]
        private IInterruptionNotificator interruptionNotificator;

        [Inject]
        private ManipulatingManager manman;

        /// <summary>
        /// Delay in milliseconds before an interruption shows the spinner.
        /// </summary>
        private const int Spinner_Microlag_Delay = 500; //мс

        /// <summary>
        /// Set when an interruption starts and cleared when it ends, so a start callback that is
        /// still waiting can tell the interruption has already finished.
        /// </summary>
        private bool IsSpinnerRequired;

        public ScreenMode screenMode { get; private set; }

        /// <summary>
        /// Records the new mode only after ScreenSizeControl has switched; an undefined enum value
        /// throws without changing screenMode.
        /// </summary>
        public void SetScreenMode(ScreenMode screenMode)
        {
            switch (screenMode)
            {
                case ScreenMode.Fullscreen:
                    ScreenSizeControl.ToFullscreen();
                    this.screenMode = screenMode;
                    break;
                case ScreenMode.Windowed:
                    ScreenSizeControl.ToWindowed();
                    this.screenMode = screenMode;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(screenMode), screenMode, null);
            }
        }

        public void ChangeScreenMode()
        {
            if (screenMode == ScreenMode.Fullscreen)
            {
                SetScreenMode(ScreenMode.Windowed);
            }
            else
            {
                SetScreenMode(ScreenMode.Fullscreen);
            }
        }

        public void ApplicationQuit()
        {
            Application.Quit();
        }

        private bool updateTaskIsDone = false;

        #region Unity

        private void Awake()
        {
            SetScreenMode(ScreenMode.Fullscreen);
        }

        private async void Start()
        {
            monitorSpace.ToLobby();
            camBoxController.ToCubemap();

            monitorSpace.SkipUpdate.Subscribe(unit =>
            {
                updateUseCase.SkipCurrentUpdate();
                frontSpace.ToEmpty();
            });
            
            // true marks the start of an interruption and false marks its end.
            interruptionNotificator.InterruptionObservable.Subscribe(async start =>
            {
                if (start)
                {
                    Debug.Log("Start");
                    
                    IsSpinnerRequired = true;
                    // Shows the spinner only if the interruption still lasts after 500 ms; one
                    // that ends sooner never shows it.
                    await UniTask.Delay(Spinner_Microlag_Delay);
                    
                    if (!IsSpinnerRequired)
                    {
                        return;
                    }
                    frontSpace.ToSpinner();
                }
                else
                {
                    Debug.Log("Fin");
                    
                    IsSpinnerRequired = false;
                    frontSpace.ToEmpty();
                }
            });
            Debug.Log($"UiController Subscribe :: InterruptionObservable {Time.realtimeSinceStartup}");
            
            // Escape returns to the lobby only while a tour is launching or playing.
            this.UpdateAsObservable()
                .Where(_ => Input.GetKeyDown(KeyCode.Escape) && (StateIs(State.Play) || StateIs(State.ToPlay)))
                .Subscribe(_ => IntentToLobby());

            manman.EnableReticle();

            UpdateTask();
        }

        private async void UpdateTask()
        {
            try
            {
                // A pending update opens the update modal with its criticality, message and
                // download link; otherwise the front space is cleared.
                if (await updateUseCase.CheckForUpdate())
                {
                    var info = await updateUseCase.GetUpdateInfo();
                    monitorSpace.OpenUpdateModal(info.IsCritical, info.Message, info.DownloadLink);
                }
                else
                {
                    frontSpace.ToEmpty();
                }

                updateTaskIsDone = true;
            }
            catch (Exception e)
            {
                // Any failure while checking is logged and the front space cleared, so startup
                // goes on without the modal.
                Debug.Log($"Не удалось проверить обновление: {e}");
                frontSpace.ToEmpty();
            }
        }

        #endregion

        /// <summary>
        /// Write-only; applies the same lock to both routers.
        /// </summary>
        public bool BannerLock
        {
            set
            {
                monitorSpace.BannerLock = value;
                frontSpace.BannerLock = value;
            }
        }
        public async void IntentToPlay(int tourId)
        {
            // Enters ToPlay first, so Escape can return to the lobby while the tour loads.
            state.Value = State.ToPlay;
            uiController.CloseAllOpenedPanel();
            frontSpace.ToSpinner();
            camBoxController.ToBlack();
            
            monitorSpace.ToPrePlay();

            try
            {
                ITourObject tourObject = await launchTourUseCase.ExecuteAsync(tourId);
                TourMetaData tourMetaData = currentMetaRepository.Get();
                
                frontSpace.ToEmpty();
                monitorSpace.ToPlay(tourObject, tourMetaData);
                
                
                camBoxController.ToClear();
                // Play is set only after the routers and the camera have switched to the tour.
                state.Value = State.Play; 
            }
            catch (MessageException me)
            {
                // A MessageException returns to the lobby and shows its message; other exceptions
                // return to it with a generic toast.
                IntentToLobby();
                ToastComponent.Toast.ErrorToast(me.Message, ToastComponent.Toast.Short).Show();
            }
            catch (Exception e)
            {
                IntentToLobby();
                ToastComponent.Toast.ErrorToast(Localization.Localized(R.invalid_tour), ToastComponent.Toast.Short).Show();
                Debug.LogError(e, this);
            }
        }

        public async void IntentToLobby()
        {
            // Calls are ignored while leaving or already in the lobby; the state becomes ToLobby
            // at once and Lobby only at the end, so calls made during the wait below do nothing.
            if (StateIs(State.ToLobby) || StateIs(State.Lobby))
            {
                Debug.Log("UltimateUiController : Already in lobby");
                return;
            }
            
            state.Value = State.ToLobby;
            camBoxController.ToBlack();
            frontSpace.ToSpinner();
            monitorSpace.Clear();

            // The reticle stays off during the 3000 ms wait that comes before the tour is stopped.
            manman.DisableReticle();
            await UniTask.Delay(3000);
            stopTourUseCase.Execute();
            manman.EnableReticle();

            frontSpace.ToEmpty();
            monitorSpace.ToLobby();
            
            monitorSpace.ToLobby();
            camBoxController.ToCubemap();

            // Returns to the tour list when the presenter's state holds tours, otherwise to the
            // estate list.
            if (tourPresenter.State.HasValue && tourPresenter.State.Value.Tours != null)
            {
                uiController.ShowPanel<TourView>();
            }
            else
            {
                uiController.ShowPanel<EstateView>();
            }
            
            state.Value = State.Lobby;
        }
    } 
}
