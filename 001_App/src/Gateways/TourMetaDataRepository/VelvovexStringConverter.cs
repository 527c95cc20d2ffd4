/*
 * A Newtonsoft JsonConverter for StringI18n and for its nullable form, used when meta JSON is
 * deserialized.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Core.Utils.TourMetaDataDeserializing;

namespace App.Gateways.TourMetaDataRepository
{
    /// <summary>
    /// Reads a StringI18n from either a plain string or an object of string pairs. Read only;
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
            // The current token's value type decides the branch. A string token fills Value, and
            // any other token is read as a string-to-string dictionary into Values.
            return reader.ValueType == typeof(string)
                ? new StringI18n {Value = serializer.Deserialize<string>(reader)}
                : new StringI18n {Values = serializer.Deserialize<Dictionary<string, string>>(reader)};
        }

  
        
        public override bool CanConvert(Type objectType)
        {
            // Matching the nullable type as well lets the converter handle StringI18n? members
            // too.
            return objectType == typeof(StringI18n) || objectType == typeof(StringI18n?);
        }
    }
}
