/*
 * Plain mutable value pairing a record Id with its Destination string.
 */
namespace Domain.Entities
{
    public struct CacheRecord
    {
        public string Id { get; set; }
        public string Destination { get; set; }
    }
}
