// Stand-in for UniRx's DisposableExtensions.AddTo: hands a subscription to a collection (such as
// a CompositeDisposable) or ties it to a component's GameObject, disposing it when that object is
// destroyed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, ICollection<IDisposable> container) where T : IDisposable
        {
            if (disposable == null) throw new ArgumentNullException(nameof(disposable));
            if (container == null) throw new ArgumentNullException(nameof(container));
            container.Add(disposable);
            return disposable;
        }

        /// <summary>Disposes the subscription when the component's GameObject is destroyed (at once if it already is).</summary>
        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            if (disposable == null) throw new ArgumentNullException(nameof(disposable));
            if (component == null || component.gameObject == null)
            {
                disposable.Dispose();
                return disposable;
            }
            var go = component.gameObject;
            var hook = go.GetComponent<DisposeOnDestroy>() ?? go.AddComponent<DisposeOnDestroy>();
            hook.Add(disposable);
            return disposable;
        }
    }

    /// <summary>
    /// Hidden helper component: disposes what it holds in OnDestroy. An object that has never been
    /// active gets no OnDestroy (as in Unity), so until it wakes the hook looks once a frame
    /// whether it has been destroyed, as UniRx's destroy trigger does. What it holds is not copied
    /// by Instantiate (a copy starts with nothing to dispose).
    /// </summary>
    internal sealed class DisposeOnDestroy : MonoBehaviour
    {
        private CompositeDisposable held;
        private IDisposable watch;

        internal void Add(IDisposable disposable)
        {
            (held ??= new CompositeDisposable()).Add(disposable);
            if (Awoken || watch != null) return;
            watch = FrameLoop.EveryUpdate(() =>
            {
                if (Awoken) return false;
                if (this != null) return true;
                OnDestroy();
                return false;
            });
        }

        private void OnDestroy()
        {
            watch?.Dispose();
            held?.Dispose();
        }
    }
}
