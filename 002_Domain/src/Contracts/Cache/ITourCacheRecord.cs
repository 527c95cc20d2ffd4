/*
 * Per-tour state store: add or update an offline flag, remove, and get a nullable TourStateRecord.
 */
namespace Domain.Contracts.Cache
{
    public interface ITourCacheRecord
    {
        void Remove(int tourId);

        void AddOrUpdate(int tourId, bool isOffline);

        TourStateRecord? Get(int tourId);
    }
}
