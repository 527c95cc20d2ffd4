using System;

namespace Domain.Templates
{
  public interface IObservableUseCase<in TRequest, out T>
  {
    /// <summary>
    /// The first parameter carries the request.
    /// </summary>
    IDisposable Execute(
      TRequest message,
      Action<T> onNext,
      Action<Exception> onError = null,
      Action onCompleted = null);
  }
}
