/*
 * Keeps a slider in step with the volume presenter while shown and sends user changes back as
 * VolumeValue intents.
 */
using System;
using UiKit.Action.Video;
using UiKit.Base;
using UiKit.Zenject;
using UniRx;
using Zenject;
using UnityEngine;
using UnityEngine.UI;

namespace UiKit.Action.Video
{
    public class VolumeSliderView: BaseView
    {
        [SerializeField] private Slider slider;
        [Inject]
        VolumeSliderPresenter actionVolumeSliderPresenter;

        private readonly CompositeDisposable disposable = new CompositeDisposable();
        
        /// <summary>
        /// Last volume seen from either side; -1 makes the first render always set the slider.
        /// </summary>
        private int lastVolume = -1;

        public override void Show()
        {
            actionVolumeSliderPresenter.State.Subscribe(Render).AddTo(disposable);
        }

        public override void Hide()
        {
            disposable.Clear();
        }

        public override void ClickClose()
        {
        }

        private void Render(VolumeSliderState state)
        {
            // Stops echoes: after a drag to 40, ChangeValue stores 40, so a state of 40 coming
            // back does not write the slider again.
            if (lastVolume != state.Volume)
            {
                lastVolume = state.Volume;
                slider.value = lastVolume;
            }
            
        }
        
        public void ChangeValue(float value)
        {
            // Truncates the slider value, so 40.7 is stored and sent as 40.
            lastVolume = (int) value;
            
            actionVolumeSliderPresenter.Dispatch(new VolumeSliderIntent.VolumeValue(lastVolume));
        }
    }
}
