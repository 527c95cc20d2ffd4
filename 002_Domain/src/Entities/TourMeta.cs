/*
 * Wraps a tour's meta as a single read-only string.
 */
namespace Domain.Entities
{
    public class TourMeta
    {
        public readonly string Value;

        public TourMeta(string value)
        {
            Value = value;
        }
    }
}
