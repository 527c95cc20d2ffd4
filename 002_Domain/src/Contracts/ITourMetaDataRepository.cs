/*
 * Fetches a tour's metadata by id, either deserialized as TourMetaData or as the raw string.
 */
using Domain.Entities;

using UniRx.Async;
using Core.Utils.TourMetaDataDeserializing;

namespace Domain.Contracts
{
    public interface ITourMetaDataRepository
    {
        UniTask<TourMetaData> GetById(int tourId);
        UniTask<string> GetRawById(int tourId);
    }
}
