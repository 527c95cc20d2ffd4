/*
 * Displays one toast by fading in its CanvasGroup, waiting, and fading out. Set fills in the
 * content and colour and hides empty parts. Show fades in, waits, then calls Hide, and Hide fades
 * out and raises onHide. All three async steps share one cancellation source. ImmediatelyHide and
 * a completed Hide both cancel it, which ends any pending await without raising onHide.
 */
using System;
using System.Threading;
using Core.Utils;
using Cysharp.Threading.Tasks;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace UiKit.Toast
{
    [RequireComponent(typeof(CanvasGroup), typeof(Image))]
    public class ToastViewElement : SortableComponent
    {
        private const float FadeDuration = 0.3f;
        
        [Header("Nested components")]
        [SerializeField]
        private Image image;
        [SerializeField]
        private GameObject imageContainer;
        [SerializeField]
        private TextMeshProUGUI text;
        [SerializeField]
        private GameObject buttonContainer;
        [SerializeField]
        private Button button;
        [SerializeField]
        private TextMeshProUGUI buttonTitle;
        [SerializeField]
        private Image background;
        [SerializeField]
        private CanvasGroup canvasGroup;
        
        [Header("Colors")]
        [SerializeField]
        private Color infoColor;
        [SerializeField]
        private Color errorColor;

        /// <summary>
        /// This source is never recreated, so once it is cancelled the element cannot fade again;
        /// the view destroys the element afterwards.
        /// </summary>
        private readonly CancellationTokenSource cts = new();
        
        public event Action<ToastViewElement> onHide;

        public void Set(Toast toast)
        {
            // Starts fully transparent so that nothing is visible before the fade-in in Show.
            canvasGroup.alpha = 0f;
            // The icon and the button label control their containers: a null value hides both the
            // component and its container.
            imageContainer.SetActive(SetValueOrDisable(image, toast.icon,
                (obj, val) => { obj.sprite = val; }));
            SetValueOrDisable(text, toast.text,
                (obj, val) => { obj.text = val; });
            buttonContainer.SetActive(SetValueOrDisable(buttonTitle, toast.buttonText,
                (obj, val) => { obj.text = val; }));
            SetValueOrDisable(button, toast.buttonAction,
                (obj, val) =>
                {
                    // Reacts to the first click only and passes the action the Hide method, so the
                    // action decides whether and when the toast fades out.
                    obj.OnClickAsObservable().Take(1).Subscribe(unit =>
                    {
                        toast.buttonAction(Hide);
                    });
                });

            switch (toast.type)
            {
                case Toast.Type.INFO:
                    background.color = infoColor;
                    break;
                case Toast.Type.ERROR:
                    background.color = errorColor;
                    break;
                default:
                    // Any Type value other than INFO or ERROR throws here.
                    throw new ArgumentOutOfRangeException();
            }
        }

        public async void Show(float durationInSec)
        {
            // Durations shorter than the fade are treated as the fade alone. The fade-in is always
            // played and the total visible time includes it: 5 s is a 0.3 s fade plus a 4.7 s wait.
            if (durationInSec < FadeDuration)
            {
                durationInSec = FadeDuration;
            }
            
            try
            {
                await Tween.DoInOutCubicFloat(val => { canvasGroup.alpha = val; }, 0f, 1f, FadeDuration, cts.Token);
                await UniTask.Delay(TimeSpan.FromSeconds(durationInSec - FadeDuration), cancellationToken: cts.Token);
            }
            catch (OperationCanceledException)
            {
                return;
            }
            Hide();
        }

        public async void Hide()
        {
            try
            {
                // Fades from 1 to 0 whatever the current alpha is. A cancellation during the fade
                // returns without raising onHide.
                await Tween.DoInOutCubicFloat(val => { canvasGroup.alpha = val; }, 1f, 0f, FadeDuration, cts.Token);
            }
            catch (OperationCanceledException)
            {
                return;
            }
            
            // Cancelling here stops the pending wait in Show. A toast dismissed by its button
            // therefore does not run Hide a second time when its timer ends.
            cts.Cancel();
            onHide?.Invoke(this);
        }

        /// <summary>
        /// Stops every pending fade or wait without raising onHide. The caller must remove and
        /// destroy the element itself.
        /// </summary>
        public void ImmediatelyHide()
        {
            cts.Cancel();
        }


        /// <summary>
        /// Returns whether the value was set, and callers use that result to toggle the matching
        /// container. A null value deactivates the target's GameObject and skips the setter.
        /// </summary>
        private static bool SetValueOrDisable<T, TR>(T target, TR value, Action<T, TR> setter) 
            where T : MonoBehaviour
        {
            if (value == null)
            {
                target.gameObject.SetActive(false);
                return false;
            }

            target.gameObject.SetActive(true);
            setter(target, value);
            return true;
        }
    }
}
