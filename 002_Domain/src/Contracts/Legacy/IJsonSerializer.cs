/*
 * Turns any object into a string in one call.
 */
namespace Domain.Contracts.Legacy
{
    public interface IJsonSerializer
    {
        string Serialize(object value);
    }
}
