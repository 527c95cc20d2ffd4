// Part of the UniTask v1 (UniRx.Async) and v2 (Cysharp.Threading.Tasks) stand-ins: the work both
// do, as Tasks driven by the Unity stand-in's frame loop. Waits count game time (Time.time) and
// end on the main thread in the frame loop, as UniTask's PlayerLoop timings do; called from a
// thread that runs no frame loop, they fall back to Task.Delay.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using UniRx;
using UnityEngine;
using UnityEngine.Networking;
using Rx = System.Reactive.Linq.Observable;

namespace UniTaskStandIn
{
    internal static class FrameTasks
    {
        /// <summary>Ends once the time has passed (from the next frame on); cancelled at the first frame after the token is.</summary>
        internal static Task Delay(TimeSpan delay, CancellationToken cancellationToken)
        {
            if (delay < TimeSpan.Zero) throw new ArgumentOutOfRangeException(nameof(delay), delay, "Delay does not allow a negative time.");
            if (!FrameLoop.OnLoopThread) return Task.Delay(delay, cancellationToken);
            if (cancellationToken.IsCancellationRequested) return Task.FromCanceled(cancellationToken);
            var done = new TaskCompletionSource<bool>();
            var due = FrameLoop.Due(delay.TotalSeconds);
            FrameLoop.EveryUpdate(() =>
            {
                if (cancellationToken.IsCancellationRequested) done.TrySetCanceled(cancellationToken);
                else if (FrameLoop.Reached(due)) done.TrySetResult(true);
                return !done.Task.IsCompleted;
            });
            return done.Task;
        }

        /// <summary>Ends in the next frame, after the MonoBehaviours' Update (UniTask.Yield(PlayerLoopTiming.Update)).</summary>
        internal static Task NextFrame()
        {
            if (!FrameLoop.OnLoopThread) return Task.Delay(1);
            var done = new TaskCompletionSource<bool>();
            FrameLoop.NextFrame(() => done.TrySetResult(true));
            return done.Task;
        }

        /// <summary>Ends at the end of the current frame, after LateUpdate (UniTask.WaitForEndOfFrame).</summary>
        internal static Task EndOfFrame(CancellationToken cancellationToken)
        {
            if (!FrameLoop.OnLoopThread) return Task.Delay(1, cancellationToken);
            if (cancellationToken.IsCancellationRequested) return Task.FromCanceled(cancellationToken);
            var done = new TaskCompletionSource<bool>();
            FrameLoop.AtEndOfFrame(() =>
            {
                if (cancellationToken.IsCancellationRequested) done.TrySetCanceled(cancellationToken);
                else done.TrySetResult(true);
            });
            return done.Task;
        }

        /// <summary>
        /// The first value (useFirstValue) or the last one at completion; an error when the stream
        /// ends with none, the stream's own error, or cancellation (which also unsubscribes).
        /// </summary>
        internal static Task<T> FromObservable<T>(IObservable<T> source, bool useFirstValue, CancellationToken cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested) return Task.FromCanceled<T>(cancellationToken);
            var done = new TaskCompletionSource<T>();
            var subscription = new SingleAssignmentDisposable();
            var registration = cancellationToken.Register(() =>
            {
                subscription.Dispose();
                done.TrySetCanceled(cancellationToken);
            });
            var hasValue = false;
            var last = default(T);

            void Finish(Action settle)
            {
                registration.Dispose();
                subscription.Dispose();
                settle();
            }

            subscription.Disposable = source.Subscribe(
                value =>
                {
                    if (useFirstValue)
                    {
                        Finish(() => done.TrySetResult(value));
                        return;
                    }
                    hasValue = true;
                    last = value;
                },
                error => Finish(() => done.TrySetException(error)),
                () => Finish(() =>
                {
                    if (hasValue) done.TrySetResult(last);
                    else done.TrySetException(new InvalidOperationException("Sequence has no elements."));
                }));
            return done.Task;
        }

        /// <summary>Hot stream of the task's result (then completion), or of its error, as UniRx's ToObservable.</summary>
        internal static IObservable<T> ToObservable<T>(Task<T> task)
        {
            if (task.IsCompletedSuccessfully) return Rx.Return(task.Result);
            if (task.IsCompleted) return Rx.Throw<T>(Unwrap(task));
            var subject = new AsyncSubject<T>();
            Forward(task, subject);
            return subject;
        }

        private static async void Forward<T>(Task<T> task, AsyncSubject<T> subject)
        {
            T value;
            try
            {
                value = await task;
            }
            catch (Exception e)
            {
                subject.OnError(e);
                return;
            }
            subject.OnNext(value);
            subject.OnCompleted();
        }

        /// <summary>What awaiting the (complete, failed) task throws.</summary>
        private static Exception Unwrap(Task task)
        {
            try
            {
                task.GetAwaiter().GetResult();
                return null;
            }
            catch (Exception e)
            {
                return e;
            }
        }

        /// <summary>
        /// Runs the enumerator as a coroutine, one step a frame on the frame loop: null waits a frame,
        /// a nested IEnumerator (or CustomYieldInstruction) runs inside, an AsyncOperation waits until
        /// done. Cancelled at the first frame after the token is.
        /// </summary>
        internal static Task RunEnumerator(IEnumerator routine, CancellationToken cancellationToken)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (cancellationToken.IsCancellationRequested) return Task.FromCanceled(cancellationToken);
            var done = new TaskCompletionSource<bool>();
            var frames = new Stack<IEnumerator>();
            frames.Push(routine);
            Func<bool> ready = () => true;

            bool Step()
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    done.TrySetCanceled(cancellationToken);
                    return false;
                }
                if (!ready()) return true;
                try
                {
                    while (frames.Count > 0)
                    {
                        var top = frames.Peek();
                        if (!top.MoveNext())
                        {
                            frames.Pop();
                            continue;
                        }
                        if (top.Current is IEnumerator nested)
                        {
                            frames.Push(nested);
                            continue;
                        }
                        ready = WaitFor(top.Current);
                        return true;
                    }
                }
                catch (Exception e)
                {
                    done.TrySetException(e);
                    return false;
                }
                done.TrySetResult(true);
                return false;
            }

            if (FrameLoop.Exists) FrameLoop.EveryUpdate(Step);
            else StepOffLoop(Step);
            return done.Task;
        }

        private static Func<bool> WaitFor(object yielded)
        {
            switch (yielded)
            {
                case AsyncOperation operation:
                    return () => operation.isDone;
                default:
                    return () => true;
            }
        }

        /// <summary>With no frame loop at all: steps about 60 times a second on the thread pool.</summary>
        private static async void StepOffLoop(Func<bool> step)
        {
            while (step()) await Task.Delay(16).ConfigureAwait(false);
        }

        /// <summary>
        /// The request once its operation is done. On cancellation the request is aborted and the
        /// task cancelled. Continuations resume through the awaiter's SynchronizationContext.
        /// </summary>
        internal static Task<UnityWebRequest> WebRequest(UnityWebRequestAsyncOperation operation, CancellationToken cancellationToken)
        {
            if (operation.isDone) return Task.FromResult(operation.webRequest);
            if (cancellationToken.IsCancellationRequested)
            {
                operation.webRequest.Abort();
                return Task.FromCanceled<UnityWebRequest>(cancellationToken);
            }
            var done = new TaskCompletionSource<UnityWebRequest>(TaskCreationOptions.RunContinuationsAsynchronously);
            var registration = cancellationToken.Register(() =>
            {
                if (done.Task.IsCompleted) return;
                operation.webRequest.Abort();
                done.TrySetCanceled(cancellationToken);
            });
            operation.completed += _ =>
            {
                registration.Dispose();
                done.TrySetResult(operation.webRequest);
            };
            return done.Task;
        }
    }
}
