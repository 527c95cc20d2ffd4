/*
 * Volume toggle for the video views. The slider holds the level, Click mutes or restores it, and
 * the icon shows the mute sprite at zero. maxValue remembers the level to restore.
 */
using System.Threading.Tasks;
using UiKit.Action.Video;
using UiKit.Utils;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace UiKit.Action.Video
{
    public class ActionVideoSlider : MonoBehaviour
    {
        [SerializeField] private OnPointer buttonPointer;
        [SerializeField] private OnPointer sliderPointer;
        [SerializeField] private ActionVideoBase[] videoView;
        [SerializeField] private Image image;
        [SerializeField] private Sprite muteSprite;
        [SerializeField] private Sprite usualSprite;

        [SerializeField] private Slider slider;
        private const int delay = 300;
        private bool needExit;

        public void ChangeValueSlider(float value)
        {
            // The new value becomes the level to restore, and 0 becomes 100 so that unmuting never
            // restores silence.
            maxValue = (int)value;
            if (maxValue == 0)
            {
                maxValue = 100;
            }
            // The sprite follows the slider's own value at the time of the call.
            image.sprite = (int)slider.value == 0 ? muteSprite : usualSprite;
        }

        public int Value
        {
            get
            {
                return (int)slider.value;
            }
            set
            {
                // The slider is written only when the integer level differs from the current one.
                if (Value != value)
                {
                    slider.value = value;
                }
            }
        }

        private readonly CompositeDisposable disposable = new CompositeDisposable();

        private void Start()
        {
            buttonPointer.PointerAsObservable
                .Subscribe(ButtonPointer)
                .AddTo(disposable);
            sliderPointer.PointerAsObservable
                .Subscribe(SliderPointer)
                .AddTo(disposable);
        }

        /// <summary>
        /// Entering the button or the slider clears needExit; leaving the button sets it and then
        /// waits delay milliseconds.
        /// </summary>
        private void SliderPointer(bool pointerEnter)
        {
            if (pointerEnter)
            {
                needExit = false;
            }
        }

        private async void ButtonPointer(bool pointerEnter)
        {
            if (pointerEnter)
            {
                needExit = false;
            }
            else
            {
                needExit = true;
                await Task.Delay(delay);
            }
        }

        private void OnDestroy()
        {
            disposable.Clear();
        }
        private int maxValue = 100;
        /// <summary>
        /// At level 40, Click sets 0 and saves 40; the next Click restores 40. If ChangeValueSlider
        /// is wired to the slider's change event, setting 0 would make maxValue 100, so the saved
        /// level is assigned afterwards.
        /// </summary>
        public void Click()
        {
            if (Value > 0)
            {
                int temp = Value;
                Value = 0;
                maxValue = temp;
            }
            else
            {
                Value = maxValue;
            }
        }
    }
}
