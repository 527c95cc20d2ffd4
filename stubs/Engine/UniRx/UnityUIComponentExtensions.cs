// Stand-in for UniRx's UnityUIComponentExtensions / UnityEventExtensions: a UI event as a stream.
// Each subscription adds its own listener and disposing it removes that listener.
using System;
using System.Reactive;
using System.Reactive.Disposables;
using UnityEngine.Events;
using UnityEngine.UI;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class UnityUIComponentExtensions
    {
        /// <summary>Unit for each click of the button (each onClick.Invoke).</summary>
        public static IObservable<Unit> OnClickAsObservable(this Button button) => AsObservable(button.onClick);

        private static IObservable<Unit> AsObservable(UnityEvent unityEvent) => Rx.Create<Unit>(observer =>
        {
            UnityAction listener = () => observer.OnNext(Unit.Default);
            unityEvent.AddListener(listener);
            return Disposable.Create(() => unityEvent.RemoveListener(listener));
        });
    }
}
