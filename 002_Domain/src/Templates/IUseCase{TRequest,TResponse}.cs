/*
 * Template for a synchronous use case that maps one request to one response.
 */
namespace Domain.Templates
{
  public interface IUseCase<in TRequest, out TResponse>
  {
    TResponse Execute(TRequest message);
  }
}
