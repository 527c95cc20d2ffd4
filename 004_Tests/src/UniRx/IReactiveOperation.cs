/*
 * Combines a parameterised Execute returning a result stream with an observable of
 * OperationContext values.
 */
using System;
using App.Domain.Contracts;

namespace UniRx
{
    public interface IReactiveOperation<T, TR> : IObservable<OperationContext<T, TR>>
    {
        IObservable<TR> Execute(T parameter);
    }
}
