/*
 * Template for a synchronous use case that takes one request and returns nothing.
 */
namespace Domain.Templates
{
  public interface IUseCase<in TRequest>
  {
    void Execute(TRequest message);
  }
}
