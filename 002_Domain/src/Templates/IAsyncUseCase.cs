/*
 * Template for a use case that takes no input and returns nothing asynchronously.
 */
using System.Threading;
using UniRx.Async;

namespace Domain.Templates
{
  public interface IAsyncUseCase
  {
    UniTask ExecuteAsync(CancellationToken cancellationToken = default);

  }
}
