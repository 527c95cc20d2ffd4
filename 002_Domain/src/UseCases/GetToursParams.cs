/*
 * Pairs an auth token with an estate id as the input for fetching tours.
 */
namespace Domain.UseCases
{
  public struct GetToursParams
  {
    public string AuthToken;
    public int EstateId;
  }
}
