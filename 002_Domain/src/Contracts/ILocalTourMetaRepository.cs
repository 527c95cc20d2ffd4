/*
 * Adds storing a tour's raw metadata string to the tour metadata reads.
 */
using UniRx.Async;
using Core.Utils.TourMetaDataDeserializing;

namespace Domain.Contracts
{
    public interface ILocalTourMetaRepository : ITourMetaDataRepository
    {
        UniTask SaveRawMetaForTour(int tourId, string meta);
    }
}
