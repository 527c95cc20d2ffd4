/*
 * ReactiveOperation gives each Execute call a fresh Subject, returns it to the caller, and on the
 * next frame publishes the parameter together with that subject to every subscriber. Handlers
 * answer by pushing results into the subject. Because the publish is delayed by a frame, a caller
 * that subscribes right after Execute is already listening before any handler can emit to the
 * subject.
 */
using System;
using UniRx;

namespace UniRx
{
    public struct OperationContext<T, TR>
    {
        public T Parameter { get; }
        public IObserver<TR> Operation { get; }

        public OperationContext(T parameter, IObserver<TR> operation)
        {
            Parameter = parameter;
            Operation = operation;
        }
    }

    public class ReactiveOperation<T, TR> : IReactiveOperation<T, TR>, IObservable<OperationContext<T, TR>>, IDisposable
    {
        private readonly Subject<OperationContext<T, TR>> trigger = new Subject<OperationContext<T, TR>>();

        public IObservable<TR2> Execute<TR2>(T parameter)
            where TR2 : TR
        {
            // OfType passes on only results that are of type TR2 and drops the rest.
            return Execute(parameter).OfType<TR, TR2>();
        }


        public IObservable<TR> Execute(T parameter)
        {
            var operation = new Subject<TR>();

            Observable.NextFrame().Subscribe(_ =>
            {
                trigger.OnNext(new OperationContext<T, TR>(parameter, operation));
            });
            return operation;
        }

        public IDisposable Subscribe(IObserver<OperationContext<T, TR>> observer)
        {
            return trigger.Subscribe(observer);
        }

        public void Dispose()
        {
            trigger?.Dispose();
        }
    }
}
