// Part of the Unity stand-in: the player loop. Each Frame() starts new behaviours (Start), calls
// Update, runs the awaits posted to the main thread's SynchronizationContext, steps coroutines,
// calls LateUpdate, then carries out the destructions of the frame. The thread that calls Init()
// is the main thread; awaits started on it resume on it, as in Unity.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(Object target, float time)> destroyQueue = new List<(Object, float)>();
        private static MainThreadContext context;

        /// <summary>Runs once a frame after the MonoBehaviours' Update (UniRx's update stream).</summary>
        public static event Action OnUpdate;

        /// <summary>Runs once a frame after LateUpdate.</summary>
        public static event Action OnEndOfFrame;

        public static SynchronizationContext Context => context;

        public static int MainThreadId { get; private set; }

        public static bool IsMainThread => context != null && Thread.CurrentThread.ManagedThreadId == MainThreadId;

        /// <summary>Set by Application.Quit: the host stops its loop.</summary>
        public static bool QuitRequested { get; internal set; }

        public static int QuitCode { get; internal set; }

        /// <summary>Makes the calling thread the main thread and installs its SynchronizationContext.</summary>
        public static void Init()
        {
            MainThreadId = Thread.CurrentThread.ManagedThreadId;
            context = new MainThreadContext();
            SynchronizationContext.SetSynchronizationContext(context);
            QuitRequested = false;
            Time.Reset();
        }

        /// <summary>Destroys every object and forgets all pending work: a new, empty scene.</summary>
        public static void Reset()
        {
            foreach (var go in GameObject.AllLive().Where(g => g.transform.parent == null)) go.DestroyNow();
            GameObject.ForgetAll();
            lock (coroutines) coroutines.Clear();
            destroyQueue.Clear();
            OnUpdate = null;
            OnEndOfFrame = null;
            Init();
        }

        /// <summary>Runs one frame of deltaTime seconds of game time.</summary>
        public static void Frame(float deltaTime = 1f / 60f)
        {
            if (context == null) Init();
            SynchronizationContext.SetSynchronizationContext(context);
            Time.Advance(deltaTime);
            Input.BeginFrame();
            MouseEvents.Run();

            foreach (var b in Lifecycle.Running().Where(b => b.Awoken && !b.Started))
            {
                if (!b.isActiveAndEnabled || b.Started) continue;
                b.Started = true;
                Lifecycle.Send(b, "Start");
            }
            foreach (var b in Lifecycle.Running().Where(b => b.Started))
            {
                if (b.isActiveAndEnabled && Lifecycle.Has(b, "Update")) Lifecycle.Send(b, "Update");
            }
            Safe(OnUpdate);
            context.Pump();
            StepCoroutines(false);
            foreach (var b in Lifecycle.Running().Where(b => b.Started))
            {
                if (b.isActiveAndEnabled && Lifecycle.Has(b, "LateUpdate")) Lifecycle.Send(b, "LateUpdate");
            }
            StepCoroutines(true);
            Safe(OnEndOfFrame);
            RunDestroys();
            Input.EndFrame();
        }

        /// <summary>
        /// Runs frames until the condition holds or the real-time timeout passes; sleeps a little
        /// between frames that had nothing to do. Returns whether the condition held.
        /// </summary>
        public static bool RunUntil(Func<bool> condition, float timeoutSeconds = 10f, float deltaTime = 1f / 60f)
        {
            var watch = Stopwatch.StartNew();
            while (true)
            {
                if (condition()) return true;
                if (watch.Elapsed.TotalSeconds > timeoutSeconds) return false;
                var busy = context != null && context.HasWork;
                Frame(deltaTime);
                if (!busy) Thread.Sleep(1);
            }
        }

        /// <summary>Runs frames for the given seconds of game time.</summary>
        public static void RunFor(float seconds, float deltaTime = 1f / 60f)
        {
            var end = Time.time + seconds;
            while (Time.time < end)
            {
                Frame(deltaTime);
                if (context != null && !context.HasWork) Thread.Sleep(1);
            }
        }

        private static void Safe(Action action)
        {
            if (action == null) return;
            foreach (Action a in action.GetInvocationList())
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void ScheduleDestroy(Object target, float delay = 0f)
        {
            destroyQueue.Add((target, Time.time + delay));
        }

        private static void RunDestroys()
        {
            var due = destroyQueue.Where(d => d.time <= Time.time).ToList();
            foreach (var d in due)
            {
                destroyQueue.Remove(d);
                if (d.target != null) d.target.DestroyNow();
            }
        }

        internal static void StartCoroutine(Coroutine coroutine)
        {
            // The routine runs at once up to its first yield, as in Unity.
            if (Step(coroutine, false)) lock (coroutines) coroutines.Add(coroutine);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            lock (coroutines)
            {
                foreach (var c in coroutines.Where(c => c.Owner == owner)) c.Finished = true;
            }
        }

        private static void StepCoroutines(bool endOfFrame)
        {
            List<Coroutine> current;
            lock (coroutines) current = coroutines.ToList();
            foreach (var c in current)
            {
                var waitsForEnd = c.Waiting is WaitForEndOfFrame;
                if (waitsForEnd != endOfFrame) continue;
                if (!Step(c, true))
                {
                    lock (coroutines) coroutines.Remove(c);
                }
            }
        }

        /// <summary>Advances a coroutine; false once it has finished.</summary>
        private static bool Step(Coroutine c, bool resuming)
        {
            // A coroutine also ends here when its owner is only disabled, since isActiveAndEnabled
            // turns false then too. This is unlike Unity, where setting a MonoBehaviour's enabled
            // to false leaves its running coroutines going, and only deactivating the GameObject
            // or destroying the behaviour stops them.
            if (c.Finished || c.Owner == null || !c.Owner.isActiveAndEnabled && resuming)
            {
                c.Finished = true;
                return false;
            }
            if (resuming && !Ready(c.Waiting)) return true;
            c.Waiting = null;
            try
            {
                while (c.Frames.Count > 0)
                {
                    var top = c.Frames.Peek();
                    if (!top.MoveNext())
                    {
                        c.Frames.Pop();
                        continue;
                    }
                    var yielded = top.Current;
                    if (yielded is IEnumerator nested)
                    {
                        c.Frames.Push(nested);
                        continue;
                    }
                    c.Waiting = yielded;
                    return true;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            c.Finished = true;
            return false;
        }

        private static bool Ready(object waiting)
        {
            switch (waiting)
            {
                case Coroutine other:
                    return other.Finished;
                case CustomYieldInstruction custom:
                    return !custom.keepWaiting;
                case AsyncOperation op:
                    return op.isDone;
                default:
                    return true;
            }
        }

        private sealed class MainThreadContext : SynchronizationContext
        {
            private readonly ConcurrentQueue<(SendOrPostCallback, object)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();

            public bool HasWork => !queue.IsEmpty;

            public override void Post(SendOrPostCallback d, object state) => queue.Enqueue((d, state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread.ManagedThreadId == MainThreadId)
                {
                    d(state);
                    return;
                }
                using (var done = new ManualResetEventSlim())
                {
                    Post(s =>
                    {
                        try
                        {
                            d(s);
                        }
                        finally
                        {
                            done.Set();
                        }
                    }, state);
                    done.Wait();
                }
            }

            public override SynchronizationContext CreateCopy() => this;

            /// <summary>Runs what was posted before the pump began; later posts wait for the next frame.</summary>
            public void Pump()
            {
                var count = queue.Count;
                for (var i = 0; i < count && queue.TryDequeue(out var item); i++)
                {
                    try
                    {
                        item.Item1(item.Item2);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public void Reset()
        {
        }
    }
}
