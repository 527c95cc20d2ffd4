using System;
using System.Threading;
using Core.TourBuilder;
using Cysharp.Threading.Tasks;

namespace Core.TourModules
{
    /// <summary>
    /// A part of a tour, bound to it when added and disposed with it.
    /// </summary>
    public interface ITourModule : IDisposable
    {
        void Bind(ITourComposition composition);
    }

    /// <summary>
    /// Runs, in the order of the modules, after a point is chosen and before it is loaded.
    /// </summary>
    public interface IInterruptorModule : ITourModule
    {
        UniTask GetInterruption(TourPoint point, CancellationToken cancellationToken);
    }

    /// <summary>
    /// Hands a part of the meta to its controller while the tour runs, and null after.
    /// </summary>
    public abstract class ControllerModule<T> : ITourModule where T : class
    {
        private readonly T value;
        private readonly Action<T> change;

        protected ControllerModule(T value, Action<T> change)
        {
            this.value = value;
            this.change = change;
        }

        public void Bind(ITourComposition composition) => change(value);

        public void Dispose() => change(null);
    }
}
