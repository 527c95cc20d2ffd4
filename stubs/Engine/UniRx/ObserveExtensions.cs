// Stand-in for UniRx's ObserveExtensions.ObserveEveryValueChanged: polls a property once a frame
// on the frame loop. The current value is sent on subscribe, then each change. The stream
// completes when the source is a UnityEngine.Object that gets destroyed, or, for any other
// object (held weakly, as UniRx does), once it has been garbage-collected.
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class ObserveExtensions
    {
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(
            this TSource source, Func<TSource, TProperty> propertySelector) where TSource : class
        {
            if (source == null) return Rx.Empty<TProperty>();
            if (source is UnityEngine.Object unityObject)
            {
                if (unityObject == null) return Rx.Empty<TProperty>();
                return Poll(() => unityObject != null ? (true, (TSource)(object)unityObject) : (false, null), propertySelector);
            }
            return PollWeakly(new WeakReference<TSource>(source), propertySelector);
        }

        private static IObservable<TProperty> PollWeakly<TSource, TProperty>(
            WeakReference<TSource> reference, Func<TSource, TProperty> propertySelector) where TSource : class =>
            Poll(() => reference.TryGetTarget(out var target) ? (true, target) : (false, null), propertySelector);

        /// <summary>Reads the value on subscribe and once a frame while the target lives.</summary>
        private static IObservable<TProperty> Poll<TSource, TProperty>(
            Func<(bool alive, TSource target)> target, Func<TSource, TProperty> propertySelector) where TSource : class =>
            Rx.Create<TProperty>(observer =>
            {
                var comparer = EqualityComparer<TProperty>.Default;
                var (alive, first) = target();
                if (!alive)
                {
                    observer.OnCompleted();
                    return Disposable.Empty;
                }
                TProperty previous;
                try
                {
                    previous = propertySelector(first);
                }
                catch (Exception e)
                {
                    observer.OnError(e);
                    return Disposable.Empty;
                }
                first = null;
                observer.OnNext(previous);
                return FrameLoop.EveryUpdate(() =>
                {
                    var (stillAlive, current) = target();
                    if (!stillAlive)
                    {
                        observer.OnCompleted();
                        return false;
                    }
                    TProperty value;
                    try
                    {
                        value = propertySelector(current);
                    }
                    catch (Exception e)
                    {
                        observer.OnError(e);
                        return false;
                    }
                    if (comparer.Equals(value, previous)) return true;
                    previous = value;
                    observer.OnNext(value);
                    return true;
                });
            });
    }
}
