/*
 * Feeds the meta.json files of tours 1001 and 1004 from TourServer.DefaultDataDir into
 * TourMetaDataDeserializer.Execute and checks the TourMetaData it returns. Read passes a language,
 * a callback that names a floor from its number and a base Uri for relative links. The tests cover
 * ids, resolutions, points, floors, the start point, the axis conversion, title fallback, URL
 * resolution and the types of overlays and actions. A last theory feeds documents that are no tour
 * meta and expects a JsonException.
 */
using System;
using System.IO;
using System.Linq;
using Core.TourModules.ActionModule;
using Core.TourModules.OverlayModule;
using Core.Utils.TourMetaDataDeserializing;
using Newtonsoft.Json;
using Stubs.Server;
using UnityEngine;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// TourMetaDataDeserializer on the meta files the server stand-in serves.
    /// </summary>
    public class TourMetaDeserializerTests
    {
        /// <summary>
        /// Base for relative URLs in the meta; absolute ones must stay as written, as the href
        /// action of tour 1004 shows.
        /// </summary>
        private static readonly Uri AppDomain = new Uri("http://tours.test/");

        private static string Raw(int tourId) =>
            File.ReadAllText(Path.Combine(TourServer.DefaultDataDir, "tours", tourId.ToString(), "meta.json"));

        private static TourMetaData Read(int tourId, string lang = "en") =>
            TourMetaDataDeserializer.Execute(Raw(tourId), lang, floor => "Floor " + floor, AppDomain);

        [Fact]
        public void PointsFloorsAndStartPointAreRead()
        {
            var meta = Read(1001);

            Assert.Equal(1001, meta.Id);
            Assert.Equal(new[] { 1024, 2048 }, meta.Resolutions);
            // Keys are sorted before comparing, since dictionary order is not part of the check.
            Assert.Equal(new[] { 1, 2, 3 }, meta.Points.Keys.OrderBy(id => id));
            Assert.Equal(new[] { 1, 2 }, meta.Floor.Keys.OrderBy(id => id));
            Assert.Equal(1, meta.StartTourPointId);
            Assert.Equal(2, meta.Points[3].FloorId);
            // Each point must carry one panorama per resolution the tour lists.
            Assert.Equal(new[] { 1024, 2048 }, meta.Points[3].Panoramas.Keys.OrderBy(r => r));
        }

        [Fact]
        public void TheMetasUpAxisZIsUnitysY()
        {
            var point = Read(1001).Points[2];

            // The expected height 1.6 sits in Unity's y component, after the meta's z axis is
            // taken as up.
            Assert.Equal(new Vector3(-4, 1.6f, 1), point.Position);
            // Compared by angle within 0.01 degrees, since equal rotations need not have identical
            // quaternion components.
            Assert.True(Quaternion.Angle(Quaternion.Euler(0, 90, 0), point.Rotation) < 0.01f);
        }

        [Theory]
        [InlineData("en", "Kitchen")]
        [InlineData("ru", "Кухня")]
        [InlineData("de", "Kitchen")]
        public void TitlesAreInTheLanguageOrElseInEnglish(string lang, string title)
        {
            // "de" has no title in the file, so the English one is expected.
            Assert.Equal(title, Read(1001, lang).Points[2].Title);
        }

        [Fact]
        public void RelativeUrlsResolveAgainstTheAppDomain()
        {
            Assert.Equal(new Uri("http://tours.test/files/1001/floor-1-small.png"), Read(1001).Floor[1].SmallImage);
            // An absolute URL in the meta is kept rather than joined to the app domain.
            Assert.Equal(new Uri("https://example.com/loft"), ((ActionHref) Read(1004).Actions["href"]).url);
        }

        [Fact]
        public void AFloorWithoutTitleIsNamedByTheCallback()
        {
            var floors = Read(1001).Floor;

            Assert.Equal("Ground floor", floors[1].Title);
            Assert.Equal("Floor 2", floors[2].Title);
        }

        [Fact]
        public void OverlaysAndActionsAreReadByTheirType()
        {
            var meta = Read(1004);

            Assert.IsType<Overlay.OverlayImageWidget>(meta.Overlays["sign"].widget);
            Assert.IsType<Overlay.OverlayTextWidget>(meta.Overlays["label"].widget);
            Assert.IsType<Overlay.OverlayEllipseWidget>(meta.Overlays["rug"].widget);
            Assert.IsType<Overlay.OverlayPolygonWidget>(meta.Overlays["door"].widget);
            Assert.Equal("To the villa", ((Overlay.OverlayPolylineWidget) meta.Overlays["way"].widget).text.text.GetForLocaleOrDefault("en"));
            // Assert.Equal compares sequences, so the action types must come out in exactly this
            // order.
            Assert.Equal(new[] { typeof(ActionPopup), typeof(ActionVideo), typeof(ActionSound), typeof(ActionHref),
                    typeof(ActionGoto), typeof(ActionTour), typeof(ActionToggleOverlay) },
                meta.Actions.Values.Select(action => action.GetType()));
        }

        [Theory]
        [InlineData("")]
        [InlineData("<tour id=\"1\"/>")]
        [InlineData("[1, 2]")]
        [InlineData("{\"resolutions\": [1024], \"start\": 1, \"points\": {\"1\": {}}}")]
        [InlineData("{\"id\": 1, \"resolutions\": [1024], \"start\": 2, \"points\": {\"1\": {}}}")]
        [InlineData("{\"id\": 1, \"resolutions\": [1024], \"start\": 1, \"points\": {\"1\": {}}, \"actions\": {\"a\": {\"type\": \"fly\"}}}")]
        public void ADocumentThatIsNoTourMetaIsRejected(string raw)
        {
            // The cases are empty text, XML, a JSON array, a missing id, a start naming no point
            // and an unknown action type; ThrowsAny also accepts any type derived from
            // JsonException.
            Assert.ThrowsAny<JsonException>(() => TourMetaDataDeserializer.Execute(raw, "en", floor => floor, AppDomain));
        }
    }
}
