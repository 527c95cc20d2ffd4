/*
 * Shows or hides a set of views. Views with a CanvasGroup fade over maxTime, and the rest switch
 * at once. Execute runs the fade frame by frame and sets Finished at the end. FinishSame lets
 * another animation take over a view, after which this one no longer touches it.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using UiKit.Base;
using UnityEngine;

namespace UiKit.AnimationView
{
    public class AnimationViews : IAnimationView
    {
        private readonly IEnumerable<BaseView> views;
        private readonly bool immediately;
        private readonly bool active;
        private readonly float maxTime;

        public bool Finished { get; private set; }
        /// <summary>
        /// Views handed over through FinishSame; the fade loop and the final step skip them.
        /// </summary>
        private readonly List<BaseView> ignoreView = new List<BaseView>();

        public AnimationViews(IEnumerable<BaseView> views, bool immediately, bool active, float maxTime)
        {
            this.views = views;
            this.immediately = immediately;
            this.active = active;
            this.maxTime = maxTime;
        }

        private IEnumerable<CanvasGroup> canvasGroups()
        {
            foreach (var item in views)
            {
                if (item.CanvasGroup != null)
                    yield return item.CanvasGroup;
            }
        }

        private IEnumerable<BaseView> withCanvasGroups()
        {
            foreach (var item in views)
            {
                if (item.CanvasGroup != null)
                    yield return item;
            }
        }

        private IEnumerable<BaseView> withoutCanvasGroup()
        {
            foreach (var item in views)
            {
                if (item.CanvasGroup == null)
                    yield return item;
            }
        }

        /// <summary>
        /// With immediately set, every view is toggled at once and the animation is finished at
        /// once.
        /// </summary>
        public async UniTask Execute()
        {
            if (immediately)
            {
                foreach (var item in views)
                    item.gameObject.SetActive(active);
                Finished = true;
                return;
            }

            // Views without a CanvasGroup switch at the start of the fade, not at its end.
            foreach (var item in withoutCanvasGroup())
                item.gameObject.SetActive(active);

            var time = maxTime;
            var currentTime = 0f;
            var startAlpha = active ? 0f : 1f;
            var finishAlpha = active ? 1f : 0f;

            // Faded views are made active even when hiding so the fade can be seen, and they take
            // no input until the end.
            foreach (var item in withCanvasGroups())
            {
                item.CanvasGroup.interactable = false;
                item.gameObject.SetActive(true);
            }

            // Alpha follows the elapsed share of maxTime: with 0.5, after 0.25 s a show fade is at
            // 0.5. With maxTime 0 the loop is skipped and only the final values are set.
            while (currentTime < time)
            {
                foreach (var item in withCanvasGroups())
                {
                    if (!ignoreView.Contains(item))
                        item.CanvasGroup.alpha = Mathf.Lerp(startAlpha, finishAlpha, currentTime / time);
                }

                currentTime += Time.deltaTime;
                await UniTask.Yield(PlayerLoopTiming.Update);
            }

            // The final step sets the exact alpha, interactivity and active state, since the last
            // frame may stop short of finishAlpha.
            foreach (var item in withCanvasGroups())
            {
                if (!ignoreView.Contains(item))
                {
                    item.CanvasGroup.alpha = finishAlpha;
                    item.CanvasGroup.interactable = active;
                    item.gameObject.SetActive(active);
                }

            }
            Finished = true;
        }

        /// <summary>
        /// A view is handed over only while this animation runs, only if it is a BaseView in this
        /// set, and only once.
        /// </summary>
        public void FinishSame(IHasCanvasGroup hasCanvas)
        {
            if (Finished)
                return;

            if (!(hasCanvas is BaseView baseView))
                return;

            if (views.Contains(baseView) && !ignoreView.Contains(baseView))
                ignoreView.Add(baseView);
        }
    }
}
