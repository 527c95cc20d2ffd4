/*
 * Three update levels: major, minor, or none.
 */
namespace Domain.Entities
{
    public enum UpdateType
    {
        Major, Minor, None
    }
}
