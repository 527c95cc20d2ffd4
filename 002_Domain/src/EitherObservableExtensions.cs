using System;
using System.Collections.Generic;
using Domain.Entities;
using UniRx;

namespace Domain
{
    public static class EitherObservableExtensions
    {
        /// <summary>
        /// Maps each value by its side: a left one through left, a right one through right.
        /// </summary>
        public static IObservable<TR> SelectEither<TL, T, TR>(this IObservable<Either<TL, T>> source, Func<TL, TR> left, Func<T, TR> right) =>
            source.Select(either => either is RightEither<TL, T> r ? right(r.Value) : left(((LeftEither<TL, T>) either).Value));

        /// <summary>
        /// Keeps the right values and drops the left ones.
        /// </summary>
        public static IObservable<TR> WhereRight<T, TR>(this IObservable<Either<T, TR>> source) =>
            source.Where(either => either is RightEither<T, TR>).Select(either => ((RightEither<T, TR>) either).Value);

        /// <summary>
        /// Like SelectMany, but a new value with the same key disposes the inner stream of the
        /// previous one, so only the latest inner stream per key is heard.
        /// </summary>
        public static IObservable<TR> SelectManyWithDiscarding<T, TKey, TR>(this IObservable<T> source, Func<T, TKey> key, Func<T, IObservable<TR>> selector) =>
            Observable.Create<TR>(observer =>
            {
                var inner = new Dictionary<TKey, IDisposable>();
                var gate = new object();
                var outer = source.Subscribe(value =>
                {
                    var k = key(value);
                    lock (gate)
                    {
                        if (inner.TryGetValue(k, out var previous)) previous.Dispose();
                        inner[k] = selector(value).Subscribe(item =>
                        {
                            lock (gate) observer.OnNext(item);
                        }, observer.OnError);
                    }
                }, observer.OnError, observer.OnCompleted);
                return Disposable.Create(() =>
                {
                    outer.Dispose();
                    lock (gate)
                    {
                        foreach (var d in inner.Values) d.Dispose();
                        inner.Clear();
                    }
                });
            });
    }
}
