/*
 * Exposes a stream of boolean interruption signals for subscribers to observe.
 */
using System;

namespace Domain.Contracts
{
  public interface IInterruptionNotificator
  {
    IObservable<bool> InterruptionObservable { get; }
  }
}
