/*
 * Checks how GetTourMeta builds a tour's meta from the server's reply and from the meta cache, and
 * how it fails. xUnit makes a new instance for every test, so each test gets its own GatewayChain.
 * The cache sits on that chain's database, GetTourMeta reads through the chain's Api and that
 * cache, and Dispose releases the chain after the test.
 */
using System;
using System.IO;
using System.Linq;
using App.Gateways;
using App.Gateways.Cache;
using Domain.Entities;
using Domain.UseCases;
using Domain.UseCases.Playing;
using Newtonsoft.Json.Linq;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// GetTourMeta against the server stand-in (on a copy of its data) and the program's meta cache,
    /// set up as the program starts.
    /// </summary>
    public class GetTourMetaTests : IDisposable
    {
        private readonly GatewayChain chain = new GatewayChain();
        private readonly TourMetaCache cache;
        private readonly GetTourMeta getTourMeta;

        public GetTourMetaTests()
        {
            cache = new TourMetaCache(chain.Database);
            getTourMeta = new GetTourMeta(chain.Api, cache);
        }

        public void Dispose() => chain.Dispose();

        [Fact]
        public void FromTheServerThePanoramasAreTourFilesOfTheServer()
        {
            foreach (var tourId in new[] { 1001, 1002, 1003, 1004, 1005 })
            {
                var meta = TestEnvironment.Await(getTourMeta.FromServerAsync(tourId));
                // The server's own file list for the tour: the urls of its first entry form the
                // set that the panoramas are checked against.
                var files = JArray.Parse(TestEnvironment.Await(chain.Api.ToursDotGetFilesAsync(tourId, 9000)))[0]["files"]
                    .Select(file => new Uri((string) file["url"]));

                Assert.Equal(tourId, meta.Id);
                // Assert.Subset passes when every panorama URL of every point is among the
                // server's files; the hash sets drop duplicates on both sides.
                Assert.Subset(files.ToHashSet(), meta.Points.Values.SelectMany(point => point.Panoramas.Values).ToHashSet());
            }
        }

        [Fact]
        public void FromTheCacheTheCachedMetaIsRead()
        {
            // The raw meta text goes into the cache unchanged, so FromCache has to parse it
            // itself.
            cache.Put(1002, File.ReadAllText(Path.Combine(chain.Data, "tours", "1002", "meta.json")));

            var meta = TestEnvironment.Await(getTourMeta.FromCache(1002));

            Assert.True(meta.HasDollhouse);
            Assert.Equal(new Uri(chain.Server.BaseUrl + "files/1002/model.obj"), meta.Model);
        }

        [Fact]
        public void AnEmptyReplyOrNoCachedMetaIsAMetadataError()
        {
            // Emptying the meta in this chain's data makes the server's reply empty. Tour 1005 was
            // never put into this fresh chain's cache, so both paths must fail the same way.
            File.WriteAllText(Path.Combine(chain.Data, "tours", "1005", "meta.json"), "");

            var empty = Assert.Throws<MessageException>(() => TestEnvironment.Await(getTourMeta.FromServerAsync(1005)));
            var uncached = Assert.Throws<MessageException>(() => TestEnvironment.Await(getTourMeta.FromCache(1005)));

            Assert.Equal(R.MetadataError.Localized(R.TourDontExists.Localized()), empty.Message);
            Assert.Equal(empty.Message, uncached.Message);
        }

        [Fact]
        public void AnErrorReplyStopsTheLaunchWithTheServersMessage()
        {
            // Only the state repository and GetTourMeta are given. Assert.Throws wants exactly
            // MessageException, so the launch must fail at the meta before a null dependency could
            // throw anything else.
            var launch = new LaunchTourUseCase(null, new TourStateObservableRepository(), null, getTourMeta, null);

            var error = Assert.Throws<MessageException>(() =>
                TestEnvironment.Await(launch.ExecuteAsync(9999, LaunchTourUseCase.LaunchMode.Online)));

            // Tour 9999 is not in the server's data, and the server's error text has to reach the
            // message.
            Assert.Contains("tour not found", error.Message);
        }
    }
}
