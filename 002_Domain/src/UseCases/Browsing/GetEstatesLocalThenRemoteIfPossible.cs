/*
 * Delivers estates in two passes: first whatever local storage already holds, then the refreshed
 * local list after remote estates have been pulled into local storage. Execute starts the async
 * work without awaiting it and returns a CancellationDisposable at once; disposing that object
 * cancels the token, which is checked after each await. A failed local read is only logged, so the
 * remote pull still runs. A cancellation ends with onCompleted rather than onError.
 */
using System;
using System.Threading;
using Domain.Entities;
using Domain.Templates;
using UnityEngine;
using Zenject;
using UniRx.Async;
using UniRx;

namespace Domain.UseCases.Browsing
{
    public class GetEstatesLocalThenRemoteIfPossible : IObservableUseCase<Estate[]>
    {
        [Inject] private PullEstatesUseCase pullEstatesUseCase;
        [Inject] private GetEstatesUseCase getEstatesUseCase;

        public IDisposable Execute(Action<Estate[]> onNext, Action<Exception> onError = null,
            Action onCompleted = null)
        {
            var cancellation = new CancellationDisposable();
            new Action<CancellationToken>(async token =>
            {
                Debug.Log("GetEstatesLocalThenRemoteIfPossible :: Work");

                try
                {
                    token.ThrowIfCancellationRequested();

                    try
                    {
                        var localEstates = await getEstatesUseCase.ExecuteAsync();
                        token.ThrowIfCancellationRequested();
                        onNext.Invoke(localEstates);
                    }
                    catch (OperationCanceledException)
                    {
                        // Rethrown so that a cancellation during the local read skips the remote
                        // pull and reaches the outer cancellation handler, instead of being logged
                        // as a failed local read.
                        throw;
                    }
                    catch (Exception localToursException)
                    {
                        Debug.Log("Не удалось вытащить локальные естейты : " + localToursException.Message);
                    }

                    // Any failure from here on goes to onError, possibly after onNext has already
                    // delivered the local list.
                    await pullEstatesUseCase.ExecuteAsync();
                    token.ThrowIfCancellationRequested();

                    var estates = await getEstatesUseCase.ExecuteAsync();
                    token.ThrowIfCancellationRequested();

                    onNext.Invoke(estates);
                    onCompleted?.Invoke();

                    Debug.Log("GetEstatesLocalThenRemoteIfPossible :: Complete");
                }
                catch (OperationCanceledException)
                {
                    Debug.Log("GetEstatesLocalThenRemoteIfPossible :: Canceled");
                    onCompleted?.Invoke();
                }
                catch (Exception e)
                {
                    onError?.Invoke(e);
                }
            })
            .Invoke(cancellation.Token);

            return cancellation;
        }
    }
}
