/*
 * Fades a CanvasGroup in and out with coroutines. Show activates the object at alpha 0 before
 * fading in, and Hide deactivates it only after the fade out ends. Each entry point stops the
 * running fade first, so the most recent call wins. The begin events fire at once, but the end
 * events fire only if that fade finishes.
 */
using System;
using System.Collections;
using UnityEngine;

namespace App.Presentation
{
    public class FadeRectTransform : MonoBehaviour, IAnimatedUiEntity
    {
        [SerializeField] private CanvasGroup cvGroup;
        private float speed = 0;
        public float Duration
        {
            // The setter stores the reciprocal rate, so t reaches 1 after Duration seconds. For
            // example, 0.5 gives speed 2. A value of 0 gives infinite speed, and Lerp clamps t, so
            // the fade ends on its first frame.
            set => speed = 1f / value;
        }

        private void Awake()
        {
            Duration = 1;
        }

        #region events
        public event Action OnBeginShow = () => { };
        public event Action OnEndShow = () => { };
        #endregion
        public virtual void Show()
        {
            OnBeginShow();

            // Alpha is reset before the object is activated, so the panel never shows a frame at
            // full opacity. A hide still fading is stopped.
            cvGroup.alpha = 0;
            gameObject.SetActive(true);
            StopAllCoroutines();
            StartCoroutine(FadeIn());
        }

        #region events
        public event Action OnBeginHide = () => { };
        public event Action OnEndHide = () => { };
        #endregion
        public virtual void Hide()
        {
            OnBeginHide();

            cvGroup.alpha = 1;
            // A show still fading is stopped.
            StopAllCoroutines();
            StartCoroutine(FadeOut());
        }

        private IEnumerator FadeIn()
        {
            float t = 0;
            // Lerp clamps t to 0..1, so once t reaches 1 alpha is exactly 1 and the loop ends.
            while (cvGroup.alpha < 1)
            {
                t += Time.deltaTime * speed;
                cvGroup.alpha = Mathf.Lerp(0, 1, t);
                yield return null;
            }

            // Skipped if Hide stops this coroutine first.
            OnEndShow();
        }

        private IEnumerator FadeOut()
        {
            float t = 0;
            while (cvGroup.alpha > 0)
            {
                t += Time.deltaTime * speed;
                cvGroup.alpha = Mathf.Lerp(1, 0, t);
                yield return null;
            }

            // Deactivation comes after alpha reaches 0, so the panel fades fully before it
            // disappears.
            gameObject.SetActive(false);

            OnEndHide();
        }
    }
}
