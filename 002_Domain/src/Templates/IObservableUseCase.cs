/*
 * Template for a use case that pushes values through callbacks until its returned handle is
 * disposed.
 */
using System;

namespace Domain.Templates
{
  public interface IObservableUseCase<out T>
  {
    IDisposable Execute(Action<T> onNext, Action<Exception> onError = null, Action onCompleted = null);
  }
}
