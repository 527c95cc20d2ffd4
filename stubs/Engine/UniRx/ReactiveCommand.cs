// Stand-in for UniRx's ReactiveCommand<T> and ReactiveCommand: Execute sends its parameter to the
// subscribers while the command can execute (always, for a command made with new()).
using System;
using System.Reactive;
using System.Reactive.Subjects;

namespace UniRx
{
    public class ReactiveCommand<T> : IObservable<T>, IDisposable
    {
        private readonly Subject<T> trigger = new Subject<T>();
        private readonly ReactiveProperty<bool> canExecute = new ReactiveProperty<bool>(true);

        public bool IsDisposed { get; private set; }

        /// <summary>Sends the parameter to the subscribers; false (and nothing sent) when it cannot execute or is disposed.</summary>
        public bool Execute(T parameter)
        {
            if (IsDisposed || !canExecute.Value) return false;
            trigger.OnNext(parameter);
            return true;
        }

        public IDisposable Subscribe(IObserver<T> observer) => trigger.Subscribe(observer);

        public void Dispose()
        {
            if (IsDisposed) return;
            IsDisposed = true;
            canExecute.Dispose();
            trigger.OnCompleted();
            trigger.Dispose();
        }
    }

    public class ReactiveCommand : ReactiveCommand<Unit>
    {
        public bool Execute() => Execute(Unit.Default);
    }
}
