/*
 * Volume control that shows its slider while the pointer is over one hover area and hides it when
 * the pointer leaves another. On hide it reports the current whole-number value to the buttons
 * bar.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using App.View;
using App.View.UI;

namespace App.View.ButtonsBar {
    public class VolumeSlider : MonoBehaviour {
        [SerializeField]
        private ButtonsBarView barView;

        [SerializeField] 
        private OnPointerEnter pointerEnter;
        [SerializeField] 
        private OnPointerExit pointerExit;

        [SerializeField] 
        private Image image;
        [SerializeField]
        private Sprite muteSprite;
        [SerializeField]
        private Sprite usualSprite;

        [SerializeField]
        private Slider slider;

        /// <summary>
        /// Reads the slider truncated to an int, so 0.7 reads as 0. A set writes only when the int
        /// differs, so setting 3 while the slider holds 3.4 leaves 3.4.
        /// </summary>
        public int Value {
            get {
                return (int)slider.value;
            }
            set {
                if (Value != value) {
                    slider.value = value;
                }
            }
        }

        /// <summary>
        /// Uses the same truncation: a slider at 0.9 shows the mute sprite.
        /// </summary>
        public void ChangeImage() {
            image.sprite = (int)slider.value == 0 ? muteSprite : usualSprite;
        }

        /// <summary>
        /// Handlers are attached here and detached in OnDestroy, so the pointer components stop
        /// calling this object after it is destroyed.
        /// </summary>
        void Start() {
            pointerEnter.EnterFire += Show;
            pointerExit.ExitFire += Hide;
        }

        void OnDestroy() {
            pointerEnter.EnterFire -= Show;
            pointerExit.ExitFire -= Hide;
        }

        private void Show() {
            slider.gameObject.SetActive(true);
        }

        /// <summary>
        /// The value goes to the bar only when the slider hides, not while it is being dragged.
        /// </summary>
        private void Hide() {
            slider.gameObject.SetActive(false);
            barView.ClickCloseValue(Value);
        }
    }
}
