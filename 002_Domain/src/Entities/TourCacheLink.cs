/*
 * Mutable pairing of a tour id with a cache record id.
 */
namespace Domain.Entities
{
    public struct TourCacheLink
    {
        public int TourId { get; set; }
        public string CacheRecordId { get; set; }
    }
}
