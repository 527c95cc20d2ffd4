using System;
using System.Threading;
using UniRx.Async;
using UnityEngine;

namespace Core.Utils
{
    public static class Tween
    {
        /// <summary>
        /// Sets the value from `from` to `to` over the duration in seconds of game time, one step a
        /// frame, easing in and out cubically; the last step sets `to` exactly.
        /// </summary>
        public static async UniTask DoInOutCubicFloat(Action<float> setter, float from, float to, float duration, CancellationToken token = default)
        {
            var start = Time.time;
            while (true)
            {
                token.ThrowIfCancellationRequested();
                var t = duration <= 0 ? 1f : Mathf.Clamp01((Time.time - start) / duration);
                var eased = t < 0.5f ? 4 * t * t * t : 1 - Mathf.Pow(2 - 2 * t, 3) / 2;
                setter(Mathf.Lerp(from, to, eased));
                if (t >= 1) return;
                await UniTask.Yield(PlayerLoopTiming.Update);
            }
        }
    }
}
