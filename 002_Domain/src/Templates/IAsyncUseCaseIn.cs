/*
 * Template for an asynchronous use case that takes one request and returns nothing.
 */
using System.Threading;
using UniRx.Async;

namespace Domain.Templates
{
  public interface IAsyncUseCaseIn<in TRequest>
  {
    UniTask ExecuteAsync(TRequest message, CancellationToken cancellationToken = default);
  }
}
