/*
 * Turns app services into the streams and actions the buttons bar presenter uses. Each Is/Has
 * method returns an observable of one control's value, and each Change/Set method performs one
 * user action on the service that owns it. The presenter subscribes to the headset, display-mode
 * and fullscreen streams once, and to the volume and dollhouse streams only while a tour is shown.
 * Nothing is cached here, so every call builds a fresh stream over the injected services.
 */
using System;
using System.Linq;
using Core.TourBuilder;
using Core.TourModules.DollhouseModule;
using Domain.Entities;
using UiKit.Settings;
using Cysharp.Threading.Tasks;
using Gateways.TourLauncher;
using UiKit.Base;
using UniRx;
using UnityEngine;
using App.Gateways.TourLauncher;
using App.Domain.UseCases;
using App.Gateways.Repository.Tour;
using App.Presentation;
using App.Ui.UseCases;

namespace App.Ui.ButtonsBar
{
    public class ButtonsBarInteractor : IButtonsBarInteractor
    {
        private readonly ManipulatingManager manipulatingManager;
        private readonly UltimateUiController ultimateUIController;
        private readonly HasHeadsetUseCase headsetUseCase;
        private readonly GetDisplayMode getDisplayMode;
        private readonly SettingsUseCase settingsUseCase;

        public ButtonsBarInteractor(
            ManipulatingManager manipulatingManager,
            UltimateUiController ultimateUIController,
            HasHeadsetUseCase headsetUseCase,
            GetDisplayMode getDisplayMode,
            SettingsUseCase settingsUseCase)
        {
            this.manipulatingManager = manipulatingManager;
            this.ultimateUIController = ultimateUIController;
            this.headsetUseCase = headsetUseCase;
            this.getDisplayMode = getDisplayMode;
            this.settingsUseCase = settingsUseCase;
        }

        public IObservable<bool> HasVR() => headsetUseCase.HasHeadsetAsObservable();

        /// <summary>
        /// True only while the display mode is VrMode, and false for any other mode.
        /// </summary>
        public IObservable<bool> IsVR() => getDisplayMode.Observe().Select(mode => mode == Domain.UseCases.ChangeDisplayMode.DisplayMode.VrMode);

        /// <summary>
        /// ObserveEveryValueChanged checks screenMode every frame and emits the first value and
        /// each later change, so the bar also follows screen-mode changes made elsewhere.
        /// </summary>
        public IObservable<bool> IsFullscreen() => ultimateUIController
            .ObserveEveryValueChanged(x => x.screenMode)
            .Select(x => x == UltimateUiController.ScreenMode.Fullscreen);

        /// <summary>
        /// The Return branch gives a new subscriber the saved volume at once. The other branch
        /// re-reads the saved volume on every settings change, whatever setting changed, so repeats
        /// of the same value can reach the presenter.
        /// </summary>
        public IObservable<int> Volume() => Observable
            .Merge(
                settingsUseCase
                    .ChangedSettingsAsObservable()
                    .Select(value=> Configuration.Value<int>(Cfg.Volume)),
                Observable.Return(Configuration.Value<int>(Cfg.Volume)));

        public IObservable<bool> IsDollhouseIntent(DollhouseModule dollhouseModule) =>
            dollhouseModule.TransactionState
                .Select(state =>
                {
                    // Regular and its transitional state give true, and Dollhouse and its
                    // transitional state give false. Any other value throws ArgumentException.
                    return state switch
                    {
                        DollhouseModule.DollhouseModuleTransactionState.Regular => true,
                        DollhouseModule.DollhouseModuleTransactionState.RegularRegularTransitional => true,
                        DollhouseModule.DollhouseModuleTransactionState.Dollhouse => false,
                        DollhouseModule.DollhouseModuleTransactionState.DollhouseRegularTransitional => false,

                        _ => throw new ArgumentException()
                    };
                });

        public void UpdateHasHeadset() => headsetUseCase.UpdateHasHeadset();
        public void ChangeFullScreen() => ultimateUIController.ChangeScreenMode();
        public void ChangeTVVR() => manipulatingManager.Switch();

        public void SetVolume(int value)
        {
            // The value is read as a percentage of Unity's 0 to 1 listener volume, so 75 becomes
            // 0.75. Dividing by 100f keeps the result a float, so 5 gives 0.05 rather than 0. The
            // raw integer is what gets saved.
            AudioListener.volume = value / 100f;
            settingsUseCase.SettingsSave(Cfg.Volume, value);
        }

        /// <summary>
        /// Sends the module to the other view; a transition counts as the state it is reaching, as
        /// in IsDollhouseIntent, so a press on the way turns it back.
        /// </summary>
        public void ChangeDollhouse(DollhouseModule dollModule)
        {
            if (dollModule == null)
            {
                return;
            }

            if (dollModule.TransactionState.Value == DollhouseModule.DollhouseModuleTransactionState.Regular
                || dollModule.TransactionState.Value == DollhouseModule.DollhouseModuleTransactionState.RegularRegularTransitional)
            {
                dollModule.ToDollhouse();
            }
            else if (dollModule.TransactionState.Value == DollhouseModule.DollhouseModuleTransactionState.Dollhouse
                     || dollModule.TransactionState.Value == DollhouseModule.DollhouseModuleTransactionState.DollhouseRegularTransitional)
            {
                dollModule.ToRegular();
            }
        }
    }
}
