// Stand-in for UniTask v1 (namespace UniRx.Async): UniTask / UniTask<T> as awaitable structs over
// Task, with async method builders, and the static and extension members the code calls. The
// work itself is in FrameTasks, shared with the v2 stand-in. Awaiting behaves as awaiting a Task:
// exceptions propagate, and the continuation resumes on the awaiting SynchronizationContext (the
// frame loop's main thread). default(UniTask) is a completed task.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using UniRx.Async.CompilerServices;
using UniTaskStandIn;
using UnityEngine.Networking;

namespace UniRx.Async
{
    /// <summary>Where in the frame a wait ends; the code uses only Update (after the MonoBehaviours' Update).</summary>
    public enum PlayerLoopTiming
    {
        Update = 4
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder))]
    public readonly struct UniTask
    {
        private readonly Task task;

        internal UniTask(Task task) => this.task = task;

        internal Task AsTask() => task ?? Task.CompletedTask;

        public TaskAwaiter GetAwaiter() => AsTask().GetAwaiter();

        public static UniTask CompletedTask => default;

        public static UniTask<T> FromResult<T>(T value) => new UniTask<T>(Task.FromResult(value));

        public static UniTask Delay(int millisecondsDelay, bool ignoreTimeScale = false,
            PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default) =>
            Delay(TimeSpan.FromMilliseconds(millisecondsDelay), ignoreTimeScale, delayTiming, cancellationToken);

        /// <summary>Ends once the game time has passed, in the frame loop (there is no time scale).</summary>
        public static UniTask Delay(TimeSpan delayTimeSpan, bool ignoreTimeScale = false,
            PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default) =>
            new UniTask(FrameTasks.Delay(delayTimeSpan, cancellationToken));

        /// <summary>Resumes in the next frame.</summary>
        public static YieldAwaitable Yield(PlayerLoopTiming timing = PlayerLoopTiming.Update) => default;

        public static UniTask WhenAll(IEnumerable<UniTask> tasks) => new UniTask(Task.WhenAll(tasks.Select(t => t.AsTask())));
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        private readonly Task<T> task;

        internal UniTask(Task<T> task) => this.task = task;

        internal Task<T> AsTask() => task ?? Task.FromResult(default(T));

        public TaskAwaiter<T> GetAwaiter() => AsTask().GetAwaiter();
    }

    public readonly struct YieldAwaitable
    {
        public TaskAwaiter GetAwaiter() => FrameTasks.NextFrame().GetAwaiter();
    }

    public static class UnityAsyncExtensions
    {
        /// <summary>Awaiting the operation gives its request once done (HTTP and network errors do not throw, as in v1).</summary>
        public static TaskAwaiter<UnityWebRequest> GetAwaiter(this UnityWebRequestAsyncOperation asyncOperation) =>
            FrameTasks.WebRequest(asyncOperation, CancellationToken.None).GetAwaiter();

        /// <summary>As awaiting the operation, but cancellation aborts the request and cancels the task.</summary>
        public static UniTask<UnityWebRequest> ConfigureAwait(this UnityWebRequestAsyncOperation asyncOperation,
            IProgress<float> progress = null, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default) =>
            new UniTask<UnityWebRequest>(FrameTasks.WebRequest(asyncOperation, cancellationToken));
    }

    public static class EnumeratorAsyncExtensions
    {
        /// <summary>Runs the enumerator as a coroutine on the frame loop, one step a frame, until it ends.</summary>
        public static UniTask ConfigureAwait(this IEnumerator enumerator, PlayerLoopTiming timing = PlayerLoopTiming.Update,
            CancellationToken cancellationToken = default) =>
            new UniTask(FrameTasks.RunEnumerator(enumerator, cancellationToken));
    }
}

namespace UniRx.Async.CompilerServices
{
    public struct AsyncUniTaskMethodBuilder
    {
        private AsyncTaskMethodBuilder inner;

        public static AsyncUniTaskMethodBuilder Create() => default;

        public UniTask Task => new UniTask(inner.Task);

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine =>
            inner.Start(ref stateMachine);

        public void SetStateMachine(IAsyncStateMachine stateMachine) => inner.SetStateMachine(stateMachine);

        public void SetResult() => inner.SetResult();

        public void SetException(Exception exception) => inner.SetException(exception);

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine =>
            inner.AwaitOnCompleted(ref awaiter, ref stateMachine);

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine =>
            inner.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }

    public struct AsyncUniTaskMethodBuilder<T>
    {
        private AsyncTaskMethodBuilder<T> inner;

        public static AsyncUniTaskMethodBuilder<T> Create() => default;

        public UniTask<T> Task => new UniTask<T>(inner.Task);

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine =>
            inner.Start(ref stateMachine);

        public void SetStateMachine(IAsyncStateMachine stateMachine) => inner.SetStateMachine(stateMachine);

        public void SetResult(T result) => inner.SetResult(result);

        public void SetException(Exception exception) => inner.SetException(exception);

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine =>
            inner.AwaitOnCompleted(ref awaiter, ref stateMachine);

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine =>
            inner.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }
}
