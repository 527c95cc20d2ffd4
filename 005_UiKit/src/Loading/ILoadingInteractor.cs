/*
 * Streams interruption flags for the loading screen to react to.
 */
using UiKit.Base;
using System;

namespace UiKit.Loading
{
    public interface ILoadingInteractor : IInteractor
    {
        IObservable<bool> InterruptionObservable();
    }
}
