/*
 * Turns any object into a JSON string using Newtonsoft.Json's default settings.
 */
#pragma warning disable 649

using Domain.Contracts.Legacy;
using Newtonsoft.Json;

namespace CompositionRoot
{
    public class JsonSerializer : IJsonSerializer
    {
        public string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value);
        }
    }
}
