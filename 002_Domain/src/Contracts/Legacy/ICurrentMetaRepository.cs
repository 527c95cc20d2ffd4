/*
 * Holds one TourMetaData value through Get and Set.
 */
using Core.Utils.TourMetaDataDeserializing;

namespace Domain.Contracts.Legacy
{
    public interface ICurrentMetaRepository
    {
        TourMetaData Get();
        void Set(TourMetaData data);
    }
}
