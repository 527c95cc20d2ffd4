/*
 * Wraps a Progress<T> as an observable: subscribing attaches a ProgressChanged handler that
 * forwards each value, and disposing the subscription detaches it.
 */
using System;

public static class UniRxExtensions
{
    public static IObservable<T> AsObservable<T>(this System.Progress<T> progress)
    {
        return UniRx.Observable.FromEvent<EventHandler<T>, T>(
            action => (sender, i) => action(i),
            handler => progress.ProgressChanged += handler,
            handler => progress.ProgressChanged -= handler);
    }
}
