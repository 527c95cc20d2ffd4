/*
 * Configures one shared buttons bar for two schemes: a tour in play and the lobby. Each Show
 * method first tears down the previous scheme. It then turns on the buttons it needs, attaches
 * their handlers and queues an undo action per button, while the streams that keep toggles in sync
 * go into a CompositeDisposable. Unsubscribe replays that queue to hide the buttons and detach the
 * handlers, then disposes the streams. This way a switch between schemes leaves only the new
 * scheme's buttons active. The bar view is fetched on first use and placed under this object.
 */
using System;
using System.Collections.Generic;
using Core;
using Core.TourModules.AudioModule;
using Core.TourModules.DollhouseModule;
using Core.Utils.TourMetaDataDeserializing;
using App.Di;
using App.Gateways;
using App.Gateways.TourLauncher;
using App.View;
using App.View.ButtonsBar;
using App.ViewProvider;
using Domain.Entities;
using UniRx;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace App.Presentation.ButtonsBarComponents
{
    public class ButtonsBarPresenter : MonoBehaviour
    {
        [SerializeField] private ManipulatingManager manipulatingManager;
        [SerializeField] private UltimateUiController ultimateUIController;
        [SerializeField] private MonitorSpaceRouter monitorSpaceRouter;

        [Inject] private HasHeadsetRepository HasHeadsetRepository;
        [Inject] private IViewProvider viewProvider;
        [Inject] private UIController uiController;

        /// <summary>
        /// Each entry pairs a button id with the action that removes its handlers. Unsubscribe
        /// hides only the buttons listed here.
        /// </summary>
        private readonly Queue<(ButtonsBarEnum id, Action unSubscribeFunc)> subscriptions =
            new Queue<(ButtonsBarEnum id, Action unSubscribeFunc)>();

        /// <summary>
        /// Holds the toggle-sync subscriptions. It is cleared rather than disposed, so it stays
        /// usable for the next scheme.
        /// </summary>
        private readonly CompositeDisposable disposable = new CompositeDisposable();

        private ButtonsBarView barView;

        private ButtonsBarView BarView
        {
            get
            {
                // On first access the view is parented here, with its local position and scale
                // reset, so it sits at this object's origin.
                if (barView == null)
                {
                    barView = viewProvider.GetView<ButtonsBarView>();
                    barView.transform.SetParent(transform);
                    barView.transform.localPosition = Vector3.zero;
                    barView.transform.localScale = Vector3.one;
                }

                return barView;
            }
        }

        public void ShowPlayBarScheme(ITourObject tour, TourMetaData meta)
        {
            // This must run first. Otherwise the previous scheme's handlers stay attached and
            // could fire twice when the same button is wired again.
            Unsubscribe();

            if (meta.Audio != null)
            {
                BarView.SetActive(ButtonsBarEnum.Volume, true);
                var audioModule = tour.GetModule<AudioModule>();

                // The bar works in a 0 to 100 range. A value of 50 sets the listener volume to
                // 0.5, and 0 also mutes the audio module.
                Action<int> applyVolume = (value) =>
                {
                    AudioListener.volume = value / 100f;
                    audioModule.Mute = value == 0;
                };
                // The configuration is written and saved only when the value differs from the
                // stored one, so a repeated value causes no save.
                Action<int> recordValume = (value) =>
                {
                    if (Configuration.Value<int>(Cfg.Volume) == value)
                    {
                        return;
                    }

                    Configuration.Set(Cfg.Volume, value);
                    Configuration.Save(new ProjectDependencyMonoInstaller.JsonConverter<System.Collections.Generic.Dictionary<Cfg, string>>());
                };

                BarView.VolumeFire += applyVolume;
                BarView.VolumeRecordFire += recordValume;

                // The lambdas are kept in locals so the undo action removes exactly the delegate
                // instances that were added.
                subscriptions.Enqueue((ButtonsBarEnum.Volume, () =>
                {
                    BarView.VolumeFire -= applyVolume;
                    BarView.VolumeRecordFire -= recordValume;
                }));

                // Shows the stored volume when the scheme opens.
                BarView.SetVolume(Configuration.Value<int>(Cfg.Volume));
            }

            if (meta.HasDollhouse)
            {
                var dollModule = tour.GetModule<DollhouseModule>();

                // The toggle aims away from the current target. While in the dollhouse or moving
                // to it, the module goes back to regular; otherwise it goes to the dollhouse.
                Action action = () =>
                {
                    switch (dollModule.TransactionState.Value)
                    {
                        case DollhouseModule.DollhouseModuleTransactionState.IsDollhouse:
                        case DollhouseModule.DollhouseModuleTransactionState.ToDollhouse:
                            dollModule.ToRegular();
                            break;

                        case DollhouseModule.DollhouseModuleTransactionState.IsRegular:
                        case DollhouseModule.DollhouseModuleTransactionState.ToRegular:
                            dollModule.ToDollhouse();
                            break;
                    }
                };

                BarView.SetActive(ButtonsBarEnum.Dollhouse, true);
                BarView.DollhouseFire += action;

                subscriptions.Enqueue((ButtonsBarEnum.Dollhouse, () => { BarView.DollhouseFire -= action; }));

                // The toggle reads true for the dollhouse state and for the move towards it. Any
                // other enum value throws.
                dollModule
                    .TransactionState
                    .Select(state =>
                    {
                        switch (state)
                        {
                            case DollhouseModule.DollhouseModuleTransactionState.IsDollhouse:
                                return true;
                            case DollhouseModule.DollhouseModuleTransactionState.ToDollhouse:
                                return true;
                            case DollhouseModule.DollhouseModuleTransactionState.IsRegular:
                                return false;
                            case DollhouseModule.DollhouseModuleTransactionState.ToRegular:
                                return false;
                            default:
                                throw new ArgumentException();
                        }
                    })
                    .ToReactiveProperty()
                    .Subscribe(value => BarView.SetValueDollhouseToggle(value))
                    .AddTo(disposable);
            }

            // The VR/TV mode toggle appears only when the headset repository reports a headset.
            if (HasHeadsetRepository.Has)
            {
                ShowVRTVModeToggle();
            }

            ShowFullScreenToggle();

            BarView.SetActive(ButtonsBarEnum.IntentToLobby, true);
            // The handler is a method group, and removing the same method group later matches it,
            // because delegates compare equal by target and method.
            BarView.IntentToLobbyFire += ultimateUIController.IntentToLobby;

            subscriptions.Enqueue((ButtonsBarEnum.IntentToLobby, () => { BarView.IntentToLobbyFire -= ultimateUIController.IntentToLobby; }));
        }

        public void ShowLobbyBarScheme()
        {
            Unsubscribe();

            BarView.SetActive(ButtonsBarEnum.Settings, true);
            BarView.SettingsFire += monitorSpaceRouter.OpenSettingsModal;

            // Each button's undo entry is queued right after its handler is attached, so
            // Unsubscribe removes every handler added in this scheme.
            subscriptions.Enqueue((ButtonsBarEnum.Settings, () => { BarView.SettingsFire -= monitorSpaceRouter.OpenSettingsModal; }));

            BarView.SetActive(ButtonsBarEnum.Launch, true);
            BarView.LaunchFire += monitorSpaceRouter.OpenLaunchByIdModal;

            subscriptions.Enqueue((ButtonsBarEnum.Launch, () => { BarView.LaunchFire -= monitorSpaceRouter.OpenLaunchByIdModal; }));

            if (HasHeadsetRepository.Has)
            {
                ShowVRTVModeToggle();
            }

            ShowFullScreenToggle();

            BarView.SetActive(ButtonsBarEnum.ApplicationQuit, true);
            BarView.ApplicationQuitFire += ultimateUIController.ApplicationQuit;

            subscriptions.Enqueue((ButtonsBarEnum.ApplicationQuit, () => { BarView.ApplicationQuitFire -= ultimateUIController.ApplicationQuit; }));
        }

        private void ShowVRTVModeToggle()
        {
            BarView.SetActive(ButtonsBarEnum.VRTVModeToggle, true);
            BarView.VRTVModeToggleFire += manipulatingManager.Switch;
            subscriptions.Enqueue((ButtonsBarEnum.VRTVModeToggle, () => { BarView.VRTVModeToggleFire -= manipulatingManager.Switch; }));

            // ObserveEveryValueChanged checks IsVr once per frame and emits only on changes, so
            // the toggle follows mode changes made anywhere.
            manipulatingManager
                .ObserveEveryValueChanged(x => x.IsVr)
                .ToReactiveProperty()
                .Subscribe(value => BarView.SetValueVRTVModeToggle(value))
                .AddTo(disposable);
        }

        private void ShowFullScreenToggle()
        {
            BarView.SetActive(ButtonsBarEnum.FullScreenToggle, true);
            BarView.FullScreenToggleFire += ultimateUIController.ChangeScreenMode;
            subscriptions.Enqueue((ButtonsBarEnum.FullScreenToggle, () => { BarView.FullScreenToggleFire -= ultimateUIController.ChangeScreenMode; }));

            // This works like the VR sync: the toggle shows true only while screenMode is
            // Fullscreen.
            ultimateUIController
                .ObserveEveryValueChanged(x => x.screenMode)
                .Select(x => x == UltimateUiController.ScreenMode.Fullscreen)
                .ToReactiveProperty()
                .Subscribe(value => BarView.SetValueFullScreenToggle(value))
                .AddTo(disposable);
        }

        private void Unsubscribe()
        {
            // The queue is only read here and emptied afterwards. Each button is hidden before its
            // handlers are removed.
            foreach (var tuple in subscriptions)
            {
                BarView.SetActive(tuple.id, false);
                tuple.unSubscribeFunc?.Invoke();
            }

            subscriptions.Clear();
            // Clear disposes the stream subscriptions but keeps the container usable for the next
            // scheme.
            disposable.Clear();
        }
    }
}
