/*
 * Template for a synchronous use case that takes no input and returns a value.
 */
namespace Domain.Templates
{
  public interface IUseCaseOut<out T>
  {
    T Execute();
  }
}
