using System;
using System.Collections.Generic;
using Domain.Entities;
using UniRx;

namespace Domain
{
    public static class EitherObservableExtensions
    {
        /// <summary>
        /// Each value goes through right; an error of the source becomes one last value made by
        /// left, so the stream ends without an error.
        /// </summary>
        public static IObservable<TR> SelectEither<T, TR>(this IObservable<T> source, Func<Exception, TR> left, Func<T, TR> right) =>
            Observable.Create<TR>(observer => source.Subscribe(
                value => observer.OnNext(right(value)),
                error =>
                {
                    observer.OnNext(left(error));
                    observer.OnCompleted();
                },
                observer.OnCompleted));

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
