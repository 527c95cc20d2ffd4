/*
 * Exposes the configured volume as a stream and applies volume changes to audio and settings.
 */
using System;
using UniRx;
using Core.TourModules.AudioModule;
using Domain.Entities;
using UiKit.Base;
using UiKit.Settings;
using UnityEngine;
using Zenject;

namespace UiKit.Action.Video
{
    public class VolumeInteractor : IVolumeInteractor
    {
        private readonly SettingsUseCase settingsUseCase;

        public VolumeInteractor(SettingsUseCase settingsUseCase)
        {
            this.settingsUseCase = settingsUseCase;
        }

        public IObservable<int> VolumeAsObservable()
        {
            // Emits the current Cfg.Volume once on subscribe, then re-reads it after every
            // settings change, whichever setting changed.
            return Observable.Merge(settingsUseCase.ChangedSettingsAsObservable().Select(value=> Configuration.Value<int>(Cfg.Volume)),
                Observable.Return(Configuration.Value<int>(Cfg.Volume)));
        }

        public void SetVolume(int value)
        {
            // Divides by 100 for AudioListener (75 becomes 0.75) and saves the unscaled integer.
            AudioListener.volume = (float)value / 100;
            settingsUseCase.SettingsSave(Cfg.Volume, value);
        }
    }
}
