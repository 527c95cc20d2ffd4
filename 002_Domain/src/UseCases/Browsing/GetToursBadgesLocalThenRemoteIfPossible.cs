/*
 * Delivers the tour badges of one estate in two passes: first the badges already stored locally,
 * then the local list again after the remote badges have been merged into it by
 * PullToursBadgesUseCase. Execute starts the async work without awaiting it and returns a
 * CancellationDisposable at once; disposing it cancels the token, which is checked after each
 * await. A failed local read is only logged, so the remote sync still runs. A cancellation ends
 * with onCompleted rather than onError.
 */
using System;
using System.Threading;
using Domain.Entities;
using Domain.Templates;
using UniRx;
using UniRx.Async;
using UnityEngine;
using Zenject;

namespace Domain.UseCases.Browsing
{
    public class GetToursBadgesLocalThenRemoteIfPossible : IObservableUseCase<int, TourBadge[]>
    {
        [Inject] private GetToursBadgesUseCase getToursBadgesUseCase;
        [Inject] private PullToursBadgesUseCase pullToursBadgesUseCase;

        public IDisposable Execute(int estateId, Action<TourBadge[]> onNext, Action<Exception> onError = null,
            Action onCompleted = null)
        {
            var cancellation = new CancellationDisposable();
            new Action<CancellationToken>(async token =>
            {
                Debug.Log("GetToursBadgesLocalThenRemoteIfPossible :: Work");

                try
                {
                    token.ThrowIfCancellationRequested();

                    try
                    {
                        var localTours = await getToursBadgesUseCase.ExecuteAsync(estateId);
                        token.ThrowIfCancellationRequested();
                        onNext.Invoke(localTours);
                    }
                    catch (OperationCanceledException)
                    {
                        // Rethrown so that a cancellation during the local read skips the remote
                        // sync and is handled as a cancellation, not logged as a failed local
                        // read.
                        throw;
                    }
                    catch (Exception localToursException)
                    {
                        Debug.Log("Не удалось вытащить локальные туры : " + localToursException.Message);
                    }

                    // Failures from the sync or the second read go to onError, possibly after
                    // onNext has already delivered the local badges.
                    await pullToursBadgesUseCase.ExecuteForEstateAsync(estateId);
                    token.ThrowIfCancellationRequested();

                    var tours = await getToursBadgesUseCase.ExecuteAsync(estateId);
                    token.ThrowIfCancellationRequested();
                    
                    onNext.Invoke(tours);
                    onCompleted?.Invoke();

                    Debug.Log("GetToursBadgesLocalThenRemoteIfPossible :: Complete");
                }
                catch (OperationCanceledException)
                {
                    Debug.Log("GetToursBadgesLocalThenRemoteIfPossible :: Canceled");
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
