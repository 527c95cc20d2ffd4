// Stand-in for UnityEngine.AsyncOperation: an operation that completes later on the main thread.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> onCompleted;

        public bool isDone { get; private set; }

        public float progress { get; protected set; }

        /// <summary>Runs when the operation is done; at once if it already is.</summary>
        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone) value(this);
                else onCompleted += value;
            }
            remove => onCompleted -= value;
        }

        /// <summary>Marks the operation done and runs its completion callbacks.</summary>
        protected internal void Complete()
        {
            if (isDone) return;
            progress = 1f;
            isDone = true;
            var callbacks = onCompleted;
            onCompleted = null;
            callbacks?.Invoke(this);
        }
    }
}
