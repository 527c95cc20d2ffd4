/*
 * A Unity component that, on Start, downloads a badge list from a fixed URL and deserializes it
 * into a TourBadge array; the parsed dates and the array are discarded.
 */
using Domain.Entities;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UniRx.Async;
using UnityEngine;
using UnityEngine.Networking;

namespace App.Gateways
{
    public class JsonTest : MonoBehaviour
    {
        private string url = "https://tours.example/api/portfolio.getBadges?estate_id=272&client=desktopplayer&client_version=3.0&v=2.0";
        private readonly IsoDateTimeConverter dateTimeConverter = new IsoDateTimeConverter()
        {
            DateTimeFormat = "yyyy'-'MM'-'dd'T'HH':'mm':'ss'+'hh':'mm'"
        };
        /// <summary>
        /// DateParseHandling.None keeps date-like strings as plain strings while reading, so
        /// Json.NET does not turn them into DateTime tokens before the TourBadge members are
        /// filled.
        /// </summary>
        private readonly JsonSerializerSettings settings = new JsonSerializerSettings()
        {
            DateParseHandling = DateParseHandling.None,
            DateFormatString = "yyyy'-'MM'-'dd'T'HH':'mm':'ss'+'hh':'mm'"
        };

        private async void Start()
        {
            // The using declaration disposes the request when Start returns.
            using var request = await UnityWebRequest.Get(url).SendWebRequest();

            string json = request.downloadHandler.text;
            System.DateTime.Parse("2019-05-30T11:05:29+03:00");
            System.DateTime.Parse("2019-05-30T11:05:29.362771+03:00");
            JsonConvert.DeserializeObject<TourBadge[]>(
                json, settings
            );
        }
    }
}
