/*
 * Turns a raw string into a T; covariant in T.
 */
namespace Domain.Contracts.Legacy
{
    public interface IJsonDeserializer<out T>
    {
        T Deserialize(string raw);
    }
}
