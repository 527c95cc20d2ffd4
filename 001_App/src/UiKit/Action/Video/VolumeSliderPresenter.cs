/*
 * Defines the volume intent and the presenter between volume slider views and the interactor.
 * VolumeValue intents are forwarded to SetVolume, and every value on the interactor's volume
 * stream becomes a new state.
 */
using System;
using UniRx;
using Core.TourModules.AudioModule;
using Domain.Entities;
using UiKit.Base;

namespace UiKit.Action.Video
{
    public abstract class VolumeSliderIntent : IIntent
    {
        public class VolumeValue : VolumeSliderIntent
        {
            public readonly int Value;

            public VolumeValue(int value)
            {
                Value = value;
            }
        }
    }

    public class VolumeSliderPresenter: Presenter<VolumeSliderState, VolumeSliderIntent, IVolumeInteractor>
    {
        public VolumeSliderPresenter(IVolumeInteractor interactor) : base(interactor)
        {
        }
        protected override void Bind()
        {
            // Seeds the state with the configured volume so views have a value at once; the
            // interactor stream then emits that value again when subscribed.
            SetState(VolumeSliderState.ChangeVolumeValue(Configuration.Value<int>(Cfg.Volume)));
            intents
                .Where(intent => intent is VolumeSliderIntent.VolumeValue)
                .Select(intent => (VolumeSliderIntent.VolumeValue)intent)
                .Subscribe(ChangeVolumeValueIntent);
            interactor.VolumeAsObservable().Subscribe(ChangeVolume);
        }

        private void ChangeVolume(int volume)
        {
            SetState(VolumeSliderState.ChangeVolumeValue(volume));
        }

        private void ChangeVolumeValueIntent(VolumeSliderIntent.VolumeValue obj)
        {
            // The state is not set here; it changes only through values on the interactor stream.
            interactor.SetVolume(obj.Value);  
        }
    }
}
