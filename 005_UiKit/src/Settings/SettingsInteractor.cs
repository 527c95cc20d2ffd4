/*
 * Thin pass-through from SettingsPresenter to SettingsUseCase. Saving a value and requesting an
 * update both end in the use case's change stream, which this class exposes unchanged.
 */
using System;
using Domain.Entities;
using UiKit;
using UiKit.Base;
using UniRx;

namespace UiKit.Settings
{
    public class SettingsInteractor : ISettingsInteractor
    {
        private readonly SettingsUseCase settingsUseCase;
        
        public SettingsInteractor(SettingsUseCase settingsUseCase)
        {
            this.settingsUseCase = settingsUseCase;
        }
        
        /// <summary>
        /// T is inferred from the intent's value, for example bool for UseAzimuth and float for
        /// TeleportDistance.
        /// </summary>
        public void SetSettings<T>(Cfg cfg, T value)
        {
            settingsUseCase.SettingsSave(cfg, value);
        }

        public void UpdateSettings()
        {
            settingsUseCase.UpdateSettings();
        }

        public IObservable<Unit> ChangedSettingsAsObservable()
        {
            return settingsUseCase.ChangedSettingsAsObservable();
        }
    }
}
