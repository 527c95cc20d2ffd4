/*
 * Contract for reading and replacing one held TourMetaData value.
 */
using Core.Utils.TourMetaDataDeserializing;

namespace Domain.Contracts
{
  public interface ICurrentMetaRepository
  {
    TourMetaData Get();
    void Set(TourMetaData data);
  }
}
