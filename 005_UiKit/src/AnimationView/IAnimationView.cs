/*
 * Contracts for an awaitable UI animation with a completion flag, and for views that expose their
 * canvas group and game object.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace UiKit.AnimationView
{
    public interface IAnimationView
    {
        UniTask Execute();

        void FinishSame(IHasCanvasGroup view);
        bool Finished { get; }
    }

    public interface IHasCanvasGroup
    {
        CanvasGroup CanvasGroup { get; }

        GameObject gameObject { get; }
    }
}
