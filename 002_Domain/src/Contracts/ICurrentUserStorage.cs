/*
 * Contract for reading and replacing one held User value.
 */
using Domain.Entities;

namespace Domain.Contracts
{
  public interface ICurrentUserStorage
  {
    User Get();
    void Set(User user);
  }
}
