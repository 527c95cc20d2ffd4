/*
 * Volume slider widget. Value reads and writes the slider as an integer. ChangeValueSlider updates
 * the percentage label and switches to the mute sprite while the slider sits at zero.
 */
using Gateways;
using UiKit.Base;
using UiKit.Settings;
using UiKit.Zenject;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using Core.TourModules.AudioModule;
using Domain.Entities;
using TMPro;
using Zenject;
using Cfg = Domain.Entities.Cfg;
using Configuration = Domain.Entities.Configuration;

namespace UiKit.Action.Video
{
    public class ActionVolumeSlider: MonoBehaviour
    {
        [SerializeField] private Image image;
        [SerializeField] private Sprite muteSprite;
        [SerializeField] private Sprite usualSprite;
        [SerializeField] private TextMeshProUGUI volumeText;
        [SerializeField] private Slider slider;
        private int maxValue = 100;

        public int Value
        {
            get => (int)slider.value;
            set
            {
                // Compares the truncated values, so a slider at 42.6 is left untouched when 42 is
                // assigned.
                if (Value != value)
                {
                    slider.value = value;
                }

                
            }
        }
        public void ChangeValueSlider(float value)
        {
            // The label shows the truncated value, so 37.9 is shown as 37%.
            volumeText.text = $"{(int) value}%";
            maxValue = (int)value;
            if (maxValue == 0)
                maxValue = 100;
            // The sprite depends on the slider's current value, not on the argument.
            image.sprite = (int)slider.value == 0 ? muteSprite : usualSprite;
        }
    }
}
