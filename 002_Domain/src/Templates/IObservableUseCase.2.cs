using System;

namespace Domain.Templates
{
  public interface IObservableUseCase<in TR, out T>
  {
    /// <summary>
    /// The first parameter carries the request despite its name.
    /// </summary>
    IDisposable Execute(
      TR estates,
      Action<T> onNext,
      Action<Exception> onError = null,
      Action onCompleted = null);
  }
}
