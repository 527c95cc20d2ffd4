/*
 * Displays a single toast: Set fills the nested components and makes the view transparent, Show
 * fades it in, waits out the duration and calls Hide, and Hide fades it out, raises onHide and
 * cancels the shared token. Show and Hide use one CancellationTokenSource, so once a Hide
 * completes, any fade or delay still pending in Show stops without hiding a second time.
 */
using System;
using System.Threading;
using Core.Utils;
using TMPro;
using UniRx;
using UniRx.Async;
using UnityEngine;
using UnityEngine.UI;

namespace App.Presentation.ToastComponent
{
    [RequireComponent(typeof(CanvasGroup), typeof(Image))]
    public class ToastView : UiKit.Toast.SortableComponent
    {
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
        
        [Space(16)]
        [SerializeField]
        private Material toastBackgroundMaterialReference;

        [Header("Colors")]
        [SerializeField]
        private Color infoColor;
        
        [SerializeField]
        private Color errorColor;
        
        private readonly CancellationTokenSource cts = new CancellationTokenSource();

        private const float FadeDuration = 0.3f;
        
        public event Action onHide;
        
        private void Awake()
        {
            // Gives this view its own Material built from the reference asset rather than using
            // that asset directly.
            background.material = new Material(toastBackgroundMaterialReference);
        }

        public void Set(Toast toast)
        {
            // Starts fully transparent; Show raises alpha from 0 to 1.
            canvasGroup.alpha = 0;

            imageContainer.SetActive(SetValueOrDisable(image, toast.icon, (obj, val) => obj.sprite = val));
            SetValueOrDisable(text, toast.text, (obj, val) => obj.text = val);
            buttonContainer.SetActive(SetValueOrDisable(buttonTitle, toast.buttonText, (obj, val) => obj.text = val));
            // The button is shown only when buttonAction is not null; Take(1) lets only the first
            // click invoke the action, passing Hide as its argument.
            SetValueOrDisable(button, toast.buttonAction , (obj, val) =>
                obj.OnClickAsObservable().Take(1).Subscribe(unit =>
                {
                    toast.buttonAction.Invoke(Hide);
                }));

            switch (toast.type)
            {
                case Toast.Type.INFO:
                    background.color = infoColor;
                    break;
                case Toast.Type.ERROR:
                    background.color = errorColor;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public async void Show(float durationInSec)
        {
            // Durations under 0.3 s are set to the fade alone, so the delay below is zero.
            if (durationInSec < FadeDuration)
            {
                durationInSec = FadeDuration;
            }
            
            try
            {
                await Tween.DoInOutCubicFloat(val => canvasGroup.alpha = val, 0, 1, FadeDuration, cts.Token);
                // Waits out the rest of the duration after the fade-in; for a 5 s toast that is
                // 4.7 s.
                await UniTask.Delay(TimeSpan.FromSeconds(durationInSec - FadeDuration), cancellationToken: cts.Token);
            }
            catch (OperationCanceledException)
            {
                // Only Hide cancels cts, so cancellation means a Hide has already finished and
                // this path must not hide again.
                return;
            }
            
            Hide();
        }

        public async void Hide()
        {
            try
            {
                await Tween.DoInOutCubicFloat(val => canvasGroup.alpha = val, 1, 0, FadeDuration, cts.Token);
            }
            catch (OperationCanceledException)
            {
                // A second Hide whose fade is still running when the first one finishes ends here
                // without raising onHide again.
                return;
            }
            
            onHide?.Invoke();
            cts.Cancel();
        }

        /// <summary>
        /// Turns target's GameObject off and returns false when value is null; otherwise turns it
        /// on, applies setter and returns true, which Set uses to toggle the matching container.
        /// </summary>
        private static bool SetValueOrDisable<T, TR>(T target, TR value, Action<T, TR> setter) where T : MonoBehaviour
        {
            if (value == null)
            {
                target.gameObject.SetActive(false);
                return false;
            }
            target.gameObject.SetActive(true);
            setter.Invoke(target, value);
            return true;
        }
    }
}
