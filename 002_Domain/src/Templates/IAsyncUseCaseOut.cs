/*
 * Template for an asynchronous use case that takes no input and returns a response.
 */
using System.Threading;
using UniRx.Async;

namespace Domain.Templates
{
  public interface IAsyncUseCaseOut<TResponse>
  {
    UniTask<TResponse> ExecuteAsync(CancellationToken cancellationToken = default);
  }
}
