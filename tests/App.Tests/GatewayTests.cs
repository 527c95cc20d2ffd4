/*
 * Runs the app's gateways, use cases and cache against the local tour server through GatewayChain.
 * It covers sign-in, estate refresh, tour downloads into the file cache, pause, delete, updates
 * and sign-out. Each test changes the server's data folder (estates.json, users.json, tour files)
 * while the chain runs, and then waits with RunUntil for a tour's persistence status. FileRequests
 * counts the server's tour file requests, and the tests use it to show that no file is fetched
 * twice.
 */
using System;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using App.Gateways.Cache;
using Domain.Contracts;
using Domain.Entities;
using Domain.UseCases.Api.Server;
using Domain.UseCases.EstateCases;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using Status = Domain.Entities.TourPersistenceStatus;

namespace App.Tests
{
    /// <summary>
    /// Sign-in, estates, downloads to the cache and the update info through the gateway chain.
    /// </summary>
    public class GatewayTests
    {
        /// <summary>
        /// Every tour in the portfolio and the user's estates; RefreshAll is given them all so that
        /// each one is stored.
        /// </summary>
        private static readonly int[] AllTours = { 1001, 1002, 1003, 1004, 1005, 2001, 2002, 2003, 2004 };

        /// <summary>The tour's files on the server, but its meta.</summary>
        private static FileInfo[] ServedFiles(GatewayChain chain, int tourId) =>
            new DirectoryInfo(Path.Combine(chain.Data, "tours", tourId.ToString())).GetFiles().Where(f => f.Name != "meta.json").ToArray();

        [Fact]
        public void SignInWithWrongAndRightPassword()
        {
            using var chain = new GatewayChain();

            // The server's error message comes back as the exception's message, and no auth is
            // kept.
            var wrong = Assert.Throws<VelvovexErrorException>(() => chain.SignInAs("user@example.com", "nope"));
            Assert.Equal("wrong password", wrong.Message);
            Assert.False(chain.Api.HasAuth);

            chain.SignInAs("user@example.com", "secret");
            // The token and email are kept in PlayerPrefs once sign-in succeeds.
            Assert.Equal(chain.Api.Token, PlayerPrefs.GetString("token"));
            Assert.Equal("user@example.com", PlayerPrefs.GetString("email"));
        }

        [Fact]
        public void RefreshStoresPortfolioAndOwnEstatesAndTheirTours()
        {
            using var chain = new GatewayChain();
            chain.SignInAs("user@example.com", "secret");
            chain.RefreshAll(AllTours);

            Assert.Equal(AllTours, chain.Database.GetAllTours().Select(t => t.Id).OrderBy(id => id));
            // Nothing has been downloaded yet, so every stored tour is Online.
            Assert.All(chain.Database.GetAllTours(), t => Assert.IsType<Status.Online>(t.PersistenceStatus));
            Assert.Equal("My flat", chain.Database.GetEstate(201)?.Title);
            Assert.Equal(3, chain.Database.GetEstate(101)?.TourCount);
            // The estate ids of each list are stored in PlayerPrefs as JSON arrays.
            Assert.Equal("[201,202]", PlayerPrefs.GetString("user_estates"));
            Assert.Equal("[101,102]", PlayerPrefs.GetString("portfolio_estates"));
            // The first value emitted is the current one; its right side holds the estate's tour
            // ids.
            Assert.True(chain.ToursOfEstate.Observe(201).Take(1).Wait().TryGetRight(out var tours));
            Assert.Equal(new[] { 2001, 2002 }, tours);
        }

        [Fact]
        public void DownloadFetchesEveryFileOnceAndMarksTheTourOffline()
        {
            using var chain = new GatewayChain();
            chain.RefreshAll(1001);
            var files = ServedFiles(chain, 1001);
            var count = files.Length;

            chain.Download.Execute(1001, 9000);
            chain.RunUntil(() => chain.Status(1001) is Status.Offline);

            // The downloaded bytes are the sum of the tour's files other than its meta.
            Assert.Equal(files.Sum(f => f.Length), chain.Status(1001).DownloadedBytes);
            // One request per file counted here; the meta is stored as well, but is not among
            // these requests.
            Assert.Equal(count, chain.FileRequests);
            Assert.All(files, f => Assert.Equal(File.ReadAllBytes(f.FullName), TestEnvironment.Await(chain.Files.Get(new Uri($"{chain.Server.BaseUrl}files/1001/{f.Name}")))));
            Assert.Equal(File.ReadAllText(Path.Combine(chain.Data, "tours/1001/meta.json")), TestEnvironment.Await(new TourMetaCache(chain.Database).Get(1001)));
            var records = chain.Database.GetLinkedRecords(1001).ToArray();
            // One record per file, plus one for the meta.
            Assert.Equal(count + 1, records.Length);
            Assert.All(records, r => Assert.True(File.Exists(Path.Combine(AppPath.Cache, r.Destination))));

            // Downloading a tour that is already offline makes no new request and leaves its
            // status unchanged.
            chain.Download.Execute(1001, 9000);
            PlayerLoop.RunFor(1);
            Assert.Equal(count, chain.FileRequests);
            Assert.IsType<Status.Offline>(chain.Status(1001));
        }

        [Fact]
        public void AFileTheServerNoLongerHasIsNotCachedFromItsErrorReply()
        {
            using var chain = new GatewayChain();
            chain.RefreshAll(1001);
            // The file last in ordinal name order is deleted once some bytes are in, so the server
            // answers it with an error reply.
            var last = ServedFiles(chain, 1001).OrderBy(f => f.Name, StringComparer.Ordinal).Last();

            chain.Download.Execute(1001, 9000);
            chain.RunUntil(() => chain.Status(1001) is Status.Downloading d && d.DownloadedBytes > 0);
            last.Delete();
            chain.RunUntil(() => chain.Status(1001) is Status.Offline);

            // The tour still ends offline, but the error body is not stored under the file's URL.
            Assert.False(chain.Files.Has(new Uri($"{chain.Server.BaseUrl}files/1001/{last.Name}")));
        }

        [Fact]
        public void PausedDownloadResumesWithTheFilesItLacks()
        {
            using var chain = new GatewayChain();
            chain.RefreshAll(1001);
            var files = ServedFiles(chain, 1001);

            chain.Download.Execute(1001, 9000);
            chain.RunUntil(() => chain.Status(1001) is Status.Downloading d && d.DownloadedBytes > 0);
            // Cancelling a running download acts as a pause: the status returns to Online and
            // keeps the bytes already downloaded.
            chain.Cancel.Execute(1001);
            var paused = Assert.IsType<Status.Online>(chain.Status(1001));
            PlayerLoop.RunFor(1);
            // Some files, but not all, were fetched before the pause, and nothing more comes in
            // the second after it.
            Assert.InRange(paused.DownloadedBytes, 1, files.Sum(f => f.Length) - 1);
            Assert.IsType<Status.Online>(chain.Status(1001));
            Assert.InRange(chain.FileRequests, 1, files.Length - 1);

            chain.Download.Execute(1001, 9000);
            chain.RunUntil(() => chain.Status(1001) is Status.Offline);
            // The total over both runs equals the file count, so the resumed run fetched only the
            // missing files.
            Assert.Equal(files.Length, chain.FileRequests);
        }

        [Fact]
        public void CancelStopsTheDownloadAndDeleteRemovesFilesAndRows()
        {
            using var chain = new GatewayChain();
            chain.RefreshAll(1001, 1002);

            chain.Download.Execute(1002, 9000);
            chain.RunUntil(() => chain.Status(1002) is Status.Downloading d && d.DownloadedBytes > 0);
            chain.Cancel.Execute(1002);
            // Deleting after a cancel resets the downloaded bytes to 0, and no further requests
            // arrive.
            chain.Await(chain.Delete.Execute(1002));
            var requests = chain.FileRequests;
            PlayerLoop.RunFor(1);
            Assert.Equal(requests, chain.FileRequests);
            Assert.Equal(0, Assert.IsType<Status.Online>(chain.Status(1002)).DownloadedBytes);

            chain.Download.Execute(1001, 9000);
            chain.RunUntil(() => chain.Status(1001) is Status.Offline);
            var records = chain.Database.GetLinkedRecords(1001).ToArray();
            // A file that another tour links too stays for that tour.
            var shared = records.First(r => r.Id != "meta1001");
            // Linking one of 1001's records to 1002 makes it shared, so deleting 1001 must keep
            // that record and its file.
            chain.Database.Link(1002, shared.Id);
            chain.Await(chain.Delete.Execute(1001));

            Assert.Equal(0, Assert.IsType<Status.Online>(chain.Status(1001)).DownloadedBytes);
            Assert.Empty(chain.Database.GetLinkedRecords(1001));
            // The meta's record has the id "meta1001" and goes along with the tour's files.
            Assert.Contains(records, r => r.Id == "meta1001");
            Assert.All(records.Where(r => r.Id != shared.Id), r => Assert.Null(chain.Database.Get(r.Id)));
            Assert.All(records.Where(r => r.Id != shared.Id), r => Assert.False(File.Exists(Path.Combine(AppPath.Cache, r.Destination))));
            Assert.True(File.Exists(Path.Combine(AppPath.Cache, shared.Destination)));
        }

        [Fact]
        public void RetriedDownloadDoesNotStallTheQueue()
        {
            using var chain = new GatewayChain();
            chain.RefreshAll(1001, 1002);
            var estates = Path.Combine(chain.Data, "estates.json");
            var good = File.ReadAllText(estates);

            // With an unreadable estates.json, neither download can get its file list, so no file
            // is requested during the 4 seconds.
            File.WriteAllText(estates, "not json");
            chain.Download.Execute(1001, 9000);
            chain.Download.Execute(1002, 9000);
            PlayerLoop.RunFor(4);
            Assert.Equal(0, chain.FileRequests);

            File.WriteAllText(estates, good);
            // Once the data is restored, both tours finish, so the retrying first download did not
            // hold back the second.
            chain.RunUntil(() => chain.Status(1001) is Status.Offline && chain.Status(1002) is Status.Offline);
        }

        [Fact]
        public void TourUpdatedOnTheServerBecomesDeprecatedWithTheNewSize()
        {
            using var chain = new GatewayChain();
            chain.RefreshAll(1001);
            chain.Download.Execute(1001, 9000);
            chain.RunUntil(() => chain.Status(1001) is Status.Offline);
            var size = ServedFiles(chain, 1001).Sum(f => f.Length);

            var estates = JArray.Parse(File.ReadAllText(Path.Combine(chain.Data, "estates.json")));
            // A changed "updated" stamp and 100 more bytes on the server mark the downloaded tour
            // as outdated.
            estates.SelectTokens("$..tours[?(@.id == 1001)]").Single()["updated"] = "2020-01-01T10:00:00+03:00";
            File.WriteAllText(Path.Combine(chain.Data, "estates.json"), estates.ToString());
            File.AppendAllText(Path.Combine(chain.Data, "tours/1001/update.bin"), new string('x', 100));
            chain.Refresh.Execute();

            // The target size counts the new bytes, while the downloaded size stays at the old
            // total.
            chain.RunUntil(() => chain.Status(1001) is Status.Deprecated d && d.TargetSizeAfterUpdate == size + 100);
            Assert.Equal(size, chain.Status(1001).DownloadedBytes);
        }

        [Fact]
        public void RejectedTokenSignsTheUserOut()
        {
            using var chain = new GatewayChain();
            chain.SignInAs("user@example.com", "secret");
            chain.RefreshAll(AllTours);
            // As the estates panel does on bad credentials.
            chain.UserEstates.Observe().Subscribe(either =>
            {
                if (either.TryGetLeft(out var problem) && problem is GetUserEstatesProblem.SyncProblem { Problem: ObserveUserEstatesProblem.BadAuthData })
                    chain.Logout.Execute();
            });

            var users = Path.Combine(chain.Data, "users.json");
            // The signed-in user's id in users.json changes from 1 to 11, so the stored token no
            // longer matches a user and the refresh reports BadAuthData.
            File.WriteAllText(users, File.ReadAllText(users).Replace("\"id\": 1,", "\"id\": 11,"));
            chain.Refresh.RefreshUserEstates();

            chain.RunUntil(() => !chain.Api.HasAuth);
            Assert.False(PlayerPrefs.HasKey("token"));
            // After sign-out, the user estates report NoAuth instead of a list.
            Assert.IsType<GetUserEstatesProblem.NoAuth>(((LeftEither<GetUserEstatesProblem, Estate[]>) chain.UserEstates.Observe().Take(1).Wait()).Value);
        }

        [Fact]
        public void SigningOutPausesTheDownloadOfAnOwnTour()
        {
            using var chain = new GatewayChain();
            chain.SignInAs("user@example.com", "secret");
            chain.RefreshAll(AllTours);
            // A download of an own tour that waits for the server's file list.
            File.WriteAllText(Path.Combine(chain.Data, "estates.json"), "not json");
            chain.Download.Execute(2001, 9000);
            chain.RunUntil(() => chain.Status(2001) is Status.Downloading);

            chain.Await(chain.Logout.AsyncExecution());

            // Signing out sends the own tour's download back to Online.
            Assert.IsType<Status.Online>(chain.Status(2001));
            Assert.False(chain.Api.HasAuth);
        }

        [Fact]
        public void UpdateInfoIsReadFromTheAppVersion()
        {
            using var chain = new GatewayChain();

            var info = TestEnvironment.Await(chain.UpdateInfo.Get());

            Assert.Equal("3.2.1", info.Version);
            // The update info comes from the server: version 3.2.1, with the download link built
            // on the server's base URL.
            Assert.Equal(chain.Server.BaseUrl + "downloads/setup.exe", info.DownloadLink);
            Assert.Equal("A new version of the application is available.", info.Message);
            Assert.False(info.IsCritical);
        }
    }
}
