// Stand-in for UniRx's Observable class (factories and operators). Files that import only UniRx
// reach the operators here; each hands on to System.Reactive where UniRx means the same, and the
// UniRx-only ones (EveryUpdate, NextFrame, Timer/Delay on the main thread, First as an operator,
// OfType with two type arguments, Merge with params) are written on the frame loop.
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Disposables;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class Observable
    {
        // ----- factories -----

        public static IObservable<T> Return<T>(T value) => Rx.Return(value);

        public static IObservable<T> Never<T>() => Rx.Never<T>();

        public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe) => Rx.Create(subscribe);

        public static IObservable<T> Merge<T>(params IObservable<T>[] sources) => Rx.Merge(sources);

        public static IObservable<IList<T>> CombineLatest<T>(params IObservable<T>[] sources) => Rx.CombineLatest(sources);

        /// <summary>As UniRx: each subscription adds its own handler, and disposing it removes that handler.</summary>
        public static IObservable<TEventArgs> FromEvent<TDelegate, TEventArgs>(
            Func<Action<TEventArgs>, TDelegate> conversion, Action<TDelegate> addHandler, Action<TDelegate> removeHandler) =>
            Rx.Create<TEventArgs>(observer =>
            {
                var handler = conversion(observer.OnNext);
                addHandler(handler);
                return Disposable.Create(() => removeHandler(handler));
            });

        /// <summary>Emits 0 and completes once dueTime of game time has passed, on the main thread.</summary>
        public static IObservable<long> Timer(TimeSpan dueTime) => Rx.Defer(() => Rx.Timer(dueTime, FrameScheduler.Current));

        /// <summary>Emits 0, 1, 2, … once a frame, from the next frame on, after the MonoBehaviours' Update.</summary>
        public static IObservable<long> EveryUpdate() => Rx.Create<long>(observer =>
        {
            var count = 0L;
            var startFrame = UnityEngine.Time.frameCount;
            return FrameLoop.EveryUpdate(() =>
            {
                if (UnityEngine.Time.frameCount != startFrame) observer.OnNext(count++);
                return true;
            });
        });

        /// <summary>Emits Unit once, in the next frame, and completes.</summary>
        public static IObservable<Unit> NextFrame() => Rx.Create<Unit>(observer => FrameLoop.NextFrame(() =>
        {
            observer.OnNext(Unit.Default);
            observer.OnCompleted();
        }));

        // ----- operators -----

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.Where(source, predicate);

        public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector) => Rx.Select(source, selector);

        public static IObservable<TR> SelectMany<T, TR>(this IObservable<T> source, Func<T, IObservable<TR>> selector) =>
            Rx.SelectMany(source, selector);

        public static IObservable<T> Take<T>(this IObservable<T> source, int count) => Rx.Take(source, count);

        public static IObservable<T> Skip<T>(this IObservable<T> source, int count) => Rx.Skip(source, count);

        public static IObservable<T> Switch<T>(this IObservable<IObservable<T>> sources) => Rx.Switch(sources);

        public static IObservable<T> DistinctUntilChanged<T>(this IObservable<T> source) => Rx.DistinctUntilChanged(source);

        public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext) => Rx.Do(source, onNext);

        public static IObservable<T> ToObservable<T>(this IEnumerable<T> source) => Rx.ToObservable(source);

        public static IObservable<T> Merge<T>(this IEnumerable<IObservable<T>> sources) => Rx.Merge(sources);

        public static IObservable<T> Merge<T>(this IObservable<IObservable<T>> sources) => Rx.Merge(sources);

        /// <summary>UniRx's a.Merge(b, c, …): all the given sources merged.</summary>
        public static IObservable<T> Merge<T>(this IObservable<T> first, params IObservable<T>[] seconds)
        {
            var all = new IObservable<T>[seconds.Length + 1];
            all[0] = first;
            seconds.CopyTo(all, 1);
            return Rx.Merge(all);
        }

        public static IObservable<IList<T>> CombineLatest<T>(this IEnumerable<IObservable<T>> sources) => Rx.CombineLatest(sources);

        public static IObservable<TR> CombineLatest<TLeft, TRight, TR>(
            this IObservable<TLeft> left, IObservable<TRight> right, Func<TLeft, TRight, TR> selector) =>
            Rx.CombineLatest(left, right, selector);

        /// <summary>Shifts each notification by dueTime of game time; delivered on the main thread.</summary>
        public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime) =>
            Rx.Defer(() => Rx.Delay(source, dueTime, FrameScheduler.Current));

        public static IObservable<T> TakeUntil<T, TOther>(this IObservable<T> source, IObservable<TOther> other) => Rx.TakeUntil(source, other);

        /// <summary>UniRx's First: the first element, then completion; an error if there is none.</summary>
        public static IObservable<T> First<T>(this IObservable<T> source) => Rx.FirstAsync(source);

        /// <summary>The elements that are TResult, cast to it; the others are dropped.</summary>
        public static IObservable<TResult> OfType<T, TResult>(this IObservable<T> source) =>
            Rx.Select(Rx.Where(source, x => x is TResult), x => (TResult)(object)x);
    }
}
