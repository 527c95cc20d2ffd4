using System.Collections.Generic;
using System.Linq;

namespace Core.Utils.TourMetaDataDeserializing
{
    /// <summary>
    /// A text of the tour meta: one Value for every language, or Values by language code, as
    /// VelvovexStringConverter reads it from a string or an object.
    /// </summary>
    public struct StringI18n
    {
        public string Value;
        public Dictionary<string, string> Values;

        /// <summary>
        /// A language the text lacks gets English, or else the first language given.
        /// </summary>
        public string GetForLocaleOrDefault(string lang)
        {
            if (Value != null || Values == null) return Value;
            return Values.TryGetValue(lang ?? "", out var text) || Values.TryGetValue("en", out text)
                ? text
                : Values.Values.FirstOrDefault();
        }
    }
}
