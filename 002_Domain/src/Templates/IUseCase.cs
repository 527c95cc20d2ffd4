/*
 * Template for a synchronous use case with no input and no result.
 */
namespace Domain.Templates
{
  public interface IUseCase
  {
    void Execute();
  }
}
