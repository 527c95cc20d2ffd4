/*
 * Drives the whole app through AppSession's text commands and reads its screen dumps to test tour
 * downloads. Badge cuts one tour's badge out of the dump, and Fill and Offline read its progress
 * and state. The cache count, taken as .bytes files under AppPath.Cache, shows that files are
 * written and removed. Each test waits with Until until the screen reaches a state, so the order
 * of clicks and waits matters.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Domain.Contracts.Cache;
using Domain.Entities;
using Host;
using Newtonsoft.Json.Linq;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// Downloads from the badges of the tours panel and from the download manager.
    /// </summary>
    public class DownloadTests
    {
        /// <summary>
        /// Titles of two tours of the "Seaside villa" estate, also used as the path prefix of their
        /// badge buttons in click commands.
        /// </summary>
        private const string Ground = "Villa: ground floor", Garden = "Villa: garden";

        private static void OpenVilla(AppSession app)
        {
            // The estate must be listed before it can be clicked, and the garden badge shows that
            // its tours are on screen.
            app.UntilShown("Seaside villa");
            app.Run("click Seaside villa");
            app.UntilShown(Garden);
        }

        /// <summary>The lines of the tour's badge on the screen.</summary>
        private static string Badge(string screen, string title) =>
            screen.Split("TourBadgeView(Clone)").FirstOrDefault(b => b.Contains($"\"{title}\"")) ?? "";

        /// <summary>The badge's progress, -1 without one.</summary>
        private static float Fill(string screen, string title)
        {
            // A progress shows in the dump as "[fill 0.35]"; it is parsed with the invariant
            // culture so the dot is read the same way on any locale.
            var fill = Regex.Match(Badge(screen, title), @"\[fill ([\d.]+)\]");
            return fill.Success ? float.Parse(fill.Groups[1].Value, CultureInfo.InvariantCulture) : -1;
        }

        /// <summary>Offline: the badge offers neither a download nor a progress.</summary>
        private static bool Offline(string screen, string title) =>
            Badge(screen, title).Contains("showButton") && !Regex.IsMatch(Badge(screen, title), "download|resume|progress|update");

        /// <summary>
        /// One cached file per downloaded file, so before and after counts show what a download
        /// added or a delete removed.
        /// </summary>
        private static int CachedFiles => Directory.GetFiles(AppPath.Cache, "*.bytes", SearchOption.AllDirectories).Length;

        private static void OpenDownloadManager(AppSession app)
        {
            app.Run("click Settings");
            app.Run("click downloadManagerButton");
            app.UntilShown("DownloadManagerView");
        }

        [Fact]
        public void ADownloadWaitsInTheQueueShowsItsProgressEndsOfflineAndResumesAfterARestart()
        {
            using var app = new AppSession();
            OpenVilla(app);
            var before = CachedFiles;

            app.Run($"click {Ground}/downloadButton");
            app.Run($"click {Garden}/downloadButton");
            // Ground has progress while Garden is still at 0, so the two downloads run one after
            // the other rather than side by side.
            app.Until(screen => Fill(screen, Ground) > 0 && Fill(screen, Garden) == 0);
            // The restart comes in the middle of the download, so the rest of it must resume by
            // itself after the restart.
            app.Restart();
            OpenVilla(app);

            app.Until(screen => Offline(screen, Ground) && Offline(screen, Garden));
            // Every file in the served folders of tours 1001 and 1003 is counted, meta.json
            // included, and each must add exactly one cached file.
            var served = new[] { 1001, 1003 }.Sum(id => Directory.GetFiles(Path.Combine(app.Data, "tours", id.ToString())).Length);
            Assert.Equal(before + served, CachedFiles);
        }

        [Fact]
        public void PauseResumeCancelAndDeleteFromTheBadges()
        {
            using var app = new AppSession();
            OpenVilla(app);
            var before = CachedFiles;

            app.Run($"click {Ground}/downloadButton");
            app.Until(screen => Fill(screen, Ground) > 0);
            app.Run($"click {Ground}/pauseButton");
            app.Until(screen => Badge(screen, Ground).Contains("resumeButton"));
            app.Run($"click {Ground}/resumeButton");
            app.Until(screen => Offline(screen, Ground));

            app.Run($"click {Garden}/downloadButton");
            app.Until(screen => Badge(screen, Garden).Contains("cancelButton"));
            app.Run($"click {Garden}/cancelButton");
            // After a cancel, the badge offers a download again and shows no progress.
            app.Until(screen => Badge(screen, Garden).Contains("downloadButton") && !Badge(screen, Garden).Contains("progress"));
            app.Run($"click {Ground}/deleteButton");
            app.Until(screen => Badge(screen, Ground).Contains("downloadButton"));
            // The cancelled Garden download and the deleted Ground download together leave the
            // cache as it was before the test.
            Assert.Equal(before, CachedFiles);
        }

        [Fact]
        public void AChangedTourIsMarkedForUpdateAndUpdateOneAndAllFetchIt()
        {
            using var app = new AppSession();
            OpenVilla(app);
            app.Run($"click {Ground}/downloadButton");
            app.Run($"click {Garden}/downloadButton");
            app.Until(screen => Offline(screen, Ground) && Offline(screen, Garden));
            var estates = JArray.Parse(File.ReadAllText(Path.Combine(app.Data, "estates.json")));
            // Both tours get an "updated" stamp that differs from the one already downloaded, so
            // the app must see them as changed.
            foreach (var tour in estates.SelectTokens("$..tours[?(@.id == 1001 || @.id == 1003)]")) tour["updated"] = "2030-01-01T10:00:00+03:00";
            File.WriteAllText(Path.Combine(app.Data, "estates.json"), estates.ToString());
            // The new file gives each update something to fetch that the first download did not
            // have.
            File.WriteAllText(Path.Combine(app.Data, "tours/1001/update.bin"), "new");
            File.WriteAllText(Path.Combine(app.Data, "tours/1003/update.bin"), "new");

            // Going back to the estates and reopening the villa makes the app read the changed
            // estate data.
            app.Run("click ClickToEstates");
            OpenVilla(app);
            app.Until(screen => Badge(screen, Ground).Contains("updateButton") && Badge(screen, Garden).Contains("updateButton"));
            app.Run($"click {Garden}/updateButton");
            app.Until(screen => Offline(screen, Garden));
            OpenDownloadManager(app);
            // After Garden's own update, only one tour is still waiting; its new file is tiny, so
            // its size rounds to 0MB.
            app.Until(screen => screen.Contains("availableForUpdateSize \"1 (0MB)\""));
            app.Run("click updateAllButton");

            app.Until(screen => Offline(screen, Ground) && !screen.Contains("availableUpdateGroup"));
            // The offline group lists a row for each tour that its count says.
            var offline = Regex.Match(Commands.Show(), @"parentOffline\s(.*)offlineSize ""(\d+) ", RegexOptions.Singleline);
            Assert.Equal(int.Parse(offline.Groups[2].Value), Regex.Matches(offline.Groups[1].Value, "DownloadManagerElementUI").Count);
            var files = app.Resolve<ICache<Uri, byte[]>>();
            // The cache key is the file's full server URL, and both tours must now hold the new
            // file.
            Assert.All(new[] { 1001, 1003 }, id => Assert.True(files.Has(new Uri($"{app.Server.BaseUrl}files/{id}/update.bin"))));
        }

        [Fact]
        public void TheDownloadManagerGroupsTheToursAndDeletesAllBehindTheBlock()
        {
            // The app is built without starting, so the large file is in place before any file
            // list is read.
            using var app = new AppSession(start: false);
            // 3 << 20 is 3,145,728 bytes, so the first-floor tour reports 3MB in the download
            // manager.
            File.WriteAllBytes(Path.Combine(app.Data, "tours/1002/big.bin"), new byte[3 << 20]);
            app.Start();
            OpenVilla(app);
            app.Run($"click {Ground}/downloadButton");
            app.Run($"click {Garden}/downloadButton");
            app.Until(screen => Offline(screen, Ground) && Offline(screen, Garden));
            app.Run("click Villa: first floor/downloadButton");
            app.Until(screen => Fill(screen, "Villa: first floor") > 0);
            app.Run("click Villa: first floor/pauseButton");

            OpenDownloadManager(app);
            // One paused tour of 3MB is still downloading, and the two finished ones are offline
            // at about 0MB.
            app.Until(screen => screen.Contains("downloadingSize \"1 (3MB)\"") && screen.Contains("offlineSize \"2 (0MB)\""));
            app.Run("click settingsButton");
            app.Until(screen => screen.Contains("settingsView") && !screen.Contains("DownloadManagerView"));
            app.Run("click downloadManagerButton");
            // Leaving for settings and coming back checks that the groups are rebuilt; the group's
            // resume button then finishes the third tour.
            app.Run("click downloadingNowGroup/resumeButton");
            app.Until(screen => screen.Contains("offlineSize \"3 (3MB)\"") && !screen.Contains("downloadingNowGroup"));
            // The block covers the lobby from the click until the files are gone.
            Assert.Equal("", Commands.Run("click deleteAllButton"));
            // The block shows in the full dump as a line ending in " block". It must first appear,
            // then be gone once the offline group has been emptied.
            app.Until(_ => Commands.Show(true).Contains(" block\n"));
            app.Until(screen => !Commands.Show(true).Contains(" block\n") && !screen.Contains("offlineGroup"));
            app.Run("click closeButton");
            app.Until(screen => !screen.Contains("DownloadManagerView"));
        }
    }
}
