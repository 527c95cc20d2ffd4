/*
 * Turns a JSON string into an instance of T using Newtonsoft.Json's default settings.
 */
#pragma warning disable 649

using Domain.Contracts.Legacy;
using Newtonsoft.Json;

namespace CompositionRoot
{
    public class JsonConverter<T> : IJsonDeserializer<T>
    {
        public T Deserialize(string raw)
        {
            return JsonConvert.DeserializeObject<T>(raw);
        }
    }
}
