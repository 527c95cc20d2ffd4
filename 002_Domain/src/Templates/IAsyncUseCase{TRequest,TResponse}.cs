/*
 * Template for an asynchronous use case that maps a request to a response, with optional
 * cancellation.
 */
using System.Threading;
using UniRx.Async;

namespace Domain.Templates
{
  public interface IAsyncUseCase<in TRequest, TResponse>
  {
    UniTask<TResponse> ExecuteAsync(TRequest message, CancellationToken cancellationToken = default);
  }
}
