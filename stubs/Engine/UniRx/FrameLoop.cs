// Part of the UniRx stand-in (also used by the UniTask stand-ins): work driven by the Unity
// stand-in's frame loop, where UniRx's MainThreadDispatcher and micro-coroutines would run it.
// A step runs on the main thread once a frame (PlayerLoop.OnUpdate, or OnEndOfFrame), and
// timers count the loop's game time (Time.time), so a test that runs frames fast-forwards them.
using System;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Threading;
using UnityEngine;

namespace UniRx
{
    internal static class FrameLoop
    {
        /// <summary>
        /// Game time in whole milliseconds. Waits compare rounded times, so that float time summed
        /// frame by frame (180 × 1/60 may fall just short of 3) ends them in the frame meant.
        /// </summary>
        internal static long NowMs => (long)Math.Round(Time.time * 1000d);

        /// <summary>True on the thread that runs the frame loop (the thread that called PlayerLoop.Init).</summary>
        internal static bool OnLoopThread => PlayerLoop.IsMainThread;

        /// <summary>True once a frame loop exists (PlayerLoop.Init has run).</summary>
        internal static bool Exists => PlayerLoop.Context != null;

        /// <summary>
        /// Calls step once a frame, after the MonoBehaviours' Update, until it returns false or the
        /// returned handle is disposed. An exception from step stops it and goes to the loop's log.
        /// </summary>
        internal static IDisposable EveryUpdate(Func<bool> step) => new Ticker(step, false);

        /// <summary>Calls action once, at the end of the current frame (or of the next one if no frame is running).</summary>
        internal static IDisposable AtEndOfFrame(Action action) => new Ticker(() =>
        {
            action();
            return false;
        }, true);

        /// <summary>Calls action once, in the first frame after the current one.</summary>
        internal static IDisposable NextFrame(Action action) => After(0f, action);

        /// <summary>
        /// Calls action once, in the first later frame at which the given seconds of game time have
        /// passed (UniRx's MainThread scheduler: a zero delay means the next frame).
        /// </summary>
        internal static IDisposable After(double seconds, Action action)
        {
            var due = Due(seconds);
            return EveryUpdate(() =>
            {
                if (!Reached(due)) return true;
                action();
                return false;
            });
        }

        /// <summary>The frame and game time at which a wait of the given seconds, begun now, ends.</summary>
        internal static (int startFrame, long timeMs) Due(double seconds) => (Time.frameCount, NowMs + (long)Math.Round(seconds * 1000d));

        /// <summary>True in a frame after the one the wait began in, once its game time has come.</summary>
        internal static bool Reached((int startFrame, long timeMs) due) => Time.frameCount != due.startFrame && NowMs >= due.timeMs;

        private sealed class Ticker : IDisposable
        {
            private readonly Func<bool> step;
            private readonly bool endOfFrame;
            private readonly Action handler;
            private int done;

            public Ticker(Func<bool> step, bool endOfFrame)
            {
                this.step = step;
                this.endOfFrame = endOfFrame;
                handler = Tick;
                if (endOfFrame) PlayerLoop.OnEndOfFrame += handler;
                else PlayerLoop.OnUpdate += handler;
            }

            private void Tick()
            {
                if (Volatile.Read(ref done) != 0) return;
                var more = false;
                try
                {
                    more = step();
                }
                finally
                {
                    if (!more) Dispose();
                }
            }

            public void Dispose()
            {
                if (Interlocked.Exchange(ref done, 1) != 0) return;
                if (endOfFrame) PlayerLoop.OnEndOfFrame -= handler;
                else PlayerLoop.OnUpdate -= handler;
            }
        }
    }

    /// <summary>
    /// Rx scheduler over the frame loop, as UniRx's Scheduler.MainThread: work runs on the main
    /// thread in a later frame, and Now is game time, so Timer and Delay follow Time.time.
    /// </summary>
    internal sealed class FrameScheduler : IScheduler
    {
        private static readonly DateTimeOffset Epoch = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);

        private static readonly FrameScheduler Instance = new FrameScheduler();

        /// <summary>The frame loop's scheduler; the thread pool's while there is no frame loop at all.</summary>
        internal static IScheduler Current => FrameLoop.Exists ? Instance : DefaultScheduler.Instance;

        public DateTimeOffset Now => Epoch + TimeSpan.FromMilliseconds(FrameLoop.NowMs);

        public IDisposable Schedule<TState>(TState state, Func<IScheduler, TState, IDisposable> action) =>
            Schedule(state, TimeSpan.Zero, action);

        public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<IScheduler, TState, IDisposable> action) =>
            Schedule(state, dueTime - Now, action);

        public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            var work = new SingleAssignmentDisposable();
            var seconds = Math.Max(0d, dueTime.TotalSeconds);
            var timer = FrameLoop.After(seconds, () =>
            {
                if (!work.IsDisposed) work.Disposable = action(this, state);
            });
            return StableCompositeDisposable.Create(timer, work);
        }
    }
}
