/*
 * Exposes a single observable of bool values for interruptions.
 */
using System;

namespace Domain.Contracts.Legacy
{
    public interface IInterruptionNotificator
    {
        IObservable<bool> InterruptionObservable { get; }
    }
}
