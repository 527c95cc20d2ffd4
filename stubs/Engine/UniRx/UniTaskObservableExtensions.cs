// Stand-in for UniRx's UniTaskObservableExtensions (namespace UniRx): the bridge between streams
// and UniTask v1 (UniRx.Async). The v2 ToUniTask, with its own parameter order, is in UniTask.V2.cs.
using System;
using System.Threading;
using UniRx.Async;
using UniTaskStandIn;

namespace UniRx
{
    public static class UniTaskObservableExtensions
    {
        /// <summary>
        /// The stream's last value at completion, or its first one (useFirstValue); throws the
        /// stream's error, or InvalidOperationException when it ends with no value.
        /// </summary>
        public static UniTask<T> ToUniTask<T>(this IObservable<T> source, CancellationToken cancellationToken = default,
            bool useFirstValue = false) =>
            new UniTask<T>(FrameTasks.FromObservable(source, useFirstValue, cancellationToken));

        /// <summary>The task's result as a stream: the value then completion, or the error.</summary>
        public static IObservable<T> ToObservable<T>(this UniTask<T> task) => FrameTasks.ToObservable(task.AsTask());
    }
}
