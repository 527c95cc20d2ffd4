// Stand-in for UniTask v2 (namespace Cysharp.Threading.Tasks): the same structs over Task as the
// v1 stand-in (UniTask.V1.cs), with the v2 members the code calls. The work itself is in
// FrameTasks. Awaiting behaves as awaiting a Task (exceptions propagate; the continuation resumes
// on the awaiting SynchronizationContext, the frame loop's main thread).
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Cysharp.Threading.Tasks.CompilerServices;
using UniTaskStandIn;

namespace Cysharp.Threading.Tasks
{
    /// <summary>Where in the frame a wait ends; the code uses only Update (after the MonoBehaviours' Update).</summary>
    public enum PlayerLoopTiming
    {
        Update = 8
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder))]
    public readonly struct UniTask
    {
        private readonly Task task;

        internal UniTask(Task task) => this.task = task;

        public TaskAwaiter GetAwaiter() => (task ?? Task.CompletedTask).GetAwaiter();

        public static UniTask CompletedTask => default;

        /// <summary>Ends once the game time has passed, in the frame loop (there is no time scale).</summary>
        public static UniTask Delay(TimeSpan delayTimeSpan, bool ignoreTimeScale = false,
            PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default) =>
            new UniTask(FrameTasks.Delay(delayTimeSpan, cancellationToken));

        /// <summary>Resumes in the next frame.</summary>
        public static YieldAwaitable Yield(PlayerLoopTiming timing = PlayerLoopTiming.Update) => default;

        /// <summary>Resumes at the end of the current frame, after LateUpdate.</summary>
        public static UniTask WaitForEndOfFrame(CancellationToken cancellationToken = default) =>
            new UniTask(FrameTasks.EndOfFrame(cancellationToken));
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        private readonly Task<T> task;

        internal UniTask(Task<T> task) => this.task = task;

        public TaskAwaiter<T> GetAwaiter() => (task ?? Task.FromResult(default(T))).GetAwaiter();
    }

    public readonly struct YieldAwaitable
    {
        public TaskAwaiter GetAwaiter() => FrameTasks.NextFrame().GetAwaiter();
    }

    public static class UniTaskObservableExtensions
    {
        /// <summary>
        /// The stream's first value (useFirstValue) or its last one at completion; throws the
        /// stream's error, or InvalidOperationException when it ends with no value.
        /// </summary>
        public static UniTask<T> ToUniTask<T>(this IObservable<T> source, bool useFirstValue = false,
            CancellationToken cancellationToken = default) =>
            new UniTask<T>(FrameTasks.FromObservable(source, useFirstValue, cancellationToken));
    }
}

namespace Cysharp.Threading.Tasks.CompilerServices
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
