using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using static Core.Utils.TourMetaDataDeserializing.TourMetaDataDeserializer;

namespace App.Gateways.TourMetaDataRepository
{
    /// <summary>
    /// Reads a VelvovexString from either a plain string or an object of string pairs. Read only;
    /// writing throws.
    /// </summary>
    public class VelvovexStringConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON string fills Value; any other token is read as a dictionary into Values.
            return reader.ValueType == typeof(string)
                ? new VelvovexString {Value = serializer.Deserialize<string>(reader)}
                : new VelvovexString {Values = serializer.Deserialize<Dictionary<string, string>>(reader)};
        }

  
        
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(VelvovexString) || objectType == typeof(VelvovexString?);
        }
    }
}
