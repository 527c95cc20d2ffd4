/*
 * Tests a tour's overlays and the actions behind them by playing the City loft's living area and
 * clicking or hovering overlays by their object names. Loft starts a session or reuses a given
 * one, and waits for an overlay text so that every test begins with the overlays built. Hover
 * turns an overlay's collider into a screen position for the mouse command. The video test edits
 * the tour's meta in the server's data before launching, so that the tour holds two videos whose
 * files share a name.
 */
using System.IO;
using System.Linq;
using Domain.Entities;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Video;
using Xunit;
using static System.FormattableString;

namespace App.Tests
{
    /// <summary>
    /// A tour's overlays and the actions their clicks run, on the monitor: tour 1004 has an overlay
    /// of each type and an action of each kind.
    /// </summary>
    public class OverlayTests
    {
        /// <summary>
        /// Takes an existing session or makes one, so a caller can wrap the result in using either
        /// way. The "Open plan" text is the sign that the overlays exist.
        /// </summary>
        private static AppSession Loft(AppSession app = null)
        {
            app ??= new AppSession();
            PlayerTests.Play(app, "City loft", "Loft: living area", "Living room");
            app.UntilShown("text \"Open plan\"");
            return app;
        }

        /// <summary>The mouse over the overlay's clickable part.</summary>
        private static void Hover(AppSession app, string overlay)
        {
            // The centre of the collider's bounds, projected to screen pixels, is where the
            // pointer is sent. GameObject.Find takes the first object with that name.
            var at = Camera.main.WorldToScreenPoint(GameObject.Find(overlay).GetComponentInChildren<Collider>().bounds.center);
            // Invariant keeps a "." decimal separator in the coordinates whatever the current
            // culture is.
            app.Run(Invariant($"mouse {at.x} {at.y}"));
        }

        [Fact]
        public void TheOverlaysShowAtTheirPlacesWithTheirTooltipsAndHideInTheDollhouse()
        {
            using var app = Loft();
            // One overlay of each kind: image, preset image, text, and two coloured clickable
            // meshes.
            app.Until(screen => new[] { "[image sign.png]", "[image preset 2]", "text \"To the villa\"", "mesh [clickable] [colour 0.78 0.12 0.12 0.3]", "mesh [clickable] [colour 0.12 0.78 0.12 0.2]" }
                .All(screen.Contains));
            // The meta's z is up: [2, 1, 1.5] is (-2, 1.5, 1) here.
            Assert.True(Vector3.Distance(new Vector3(-2, 1.5f, 1), GameObject.Find("sign").transform.position) < 1e-4f);
            // Hovering is only tried once the button holder is enabled.
            Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<UiKit.Utils.ButtonHolderActive>().enabled));
            Hover(app, "sign");
            app.Until(screen => screen.Contains("TooltipText \"About the loft\"") && screen.Contains("[image sign-hover.png]"));
            Hover(app, "rug");
            // Hovering the rug doubles its alpha from 0.3 to 0.6. The rug has no tooltip, and
            // leaving the sign removes the sign's tooltip.
            app.Until(screen => screen.Contains("[colour 0.78 0.12 0.12 0.6]") && !screen.Contains("TooltipText"));

            app.Run("key Escape");
            app.UntilShown("Loft: living area");
            app.Run("click ClickToEstates");
            PlayerTests.Play(app, "Seaside villa", "Villa: first floor", "Landing");
            app.UntilShown("text \"Stairs down\"");
            // In the dollhouse the first-floor overlay is hidden, and leaving the dollhouse brings
            // it back.
            app.Run("click Dollhouse");
            app.Until(screen => screen.Contains("Dollhouse [on]") && !screen.Contains("Stairs down"));
            app.Run("click Dollhouse");
            app.UntilShown("text \"Stairs down\"");
        }

        [Fact]
        public void APopupShowsItsTextsInTheLanguageAndItsLinksAndClosesOnANewPoint()
        {
            using var app = Loft();
            // The language changes while the tour plays, and the popup opened next uses it.
            Cfg.Lang.Set("ru");
            app.Run("click sign");
            app.Until(screen => screen.Contains("title \"Лофт\"") && screen.Contains("body \"120 м², два уровня.\""));
            // The link labelled Планы opens a file of the tour; the one labelled with the server
            // address opens tour 1005.
            app.Run("click Планы");
            Assert.Equal($"{app.Server.BaseUrl}files/1004/sign.png", Application.LastOpenedUrl);
            app.Run($"click {app.Server.BaseUrl}");
            Assert.Equal($"{app.Server.BaseUrl}tour/1005", Application.LastOpenedUrl);

            // Moving to another point closes the popup.
            app.Run("click Balcony");
            app.Until(screen => screen.Contains("PointTitle \"Balcony\"") && !screen.Contains("Лофт"));
        }

        [Fact]
        public void AVideoOfADownloadedTourPlaysFromTheCache()
        {
            using var app = new AppSession();
            // A second video whose file has the same name as the first's.
            var tour = Path.Combine(app.Data, "tours", "1004");
            Directory.CreateDirectory(Path.Combine(tour, "more"));
            // The copy sits in a subfolder, so the two videos differ only in their path.
            File.Copy(Path.Combine(tour, "clip.mp4"), Path.Combine(tour, "more", "clip.mp4"));
            var meta = JObject.Parse(File.ReadAllText(Path.Combine(tour, "meta.json")));
            meta["actions"]["video2"] = new JObject { ["type"] = "video", ["urls"] = new JObject { ["mp4"] = "files/1004/more/clip.mp4" } };
            // tv2 is a deep copy, so the edits below leave tv unchanged. tv2 gets the new action
            // and its own position so that both overlays can be clicked.
            meta["overlays"]["tv2"] = meta["overlays"]["tv"].DeepClone();
            meta["overlays"]["tv2"]["actions"] = new JArray("video2");
            meta["overlays"]["tv2"]["widget"]["pos"] = new JArray(3, -1, 0.7);
            File.WriteAllText(Path.Combine(tour, "meta.json"), meta.ToString());
            app.UntilShown("City loft");
            app.Run("click City loft");
            app.UntilShown("Loft: living area");
            // Downloads the tour. The badge view listing the title is taken as the download having
            // finished.
            app.Run("click Loft: living area/downloadButton");
            app.Until(screen => System.Text.RegularExpressions.Regex.IsMatch(screen, "TourBadgeView\\(Clone\\)\\s+title \"Loft: living area\""));
            PlayerTests.Launch(app, "Loft: living area", "Living room");

            app.Run("click tv");
            // Both clips are 2 s long.
            app.Until(screen => screen.Contains("[video playing") && screen.Contains("of 2 s]"));
            var first = Object.FindObjectOfType<VideoPlayer>().url;
            // The player reads the file from the cache, not from the server.
            Assert.StartsWith(AppPath.Cache, first);
            app.Run("click closeVideoButton");
            app.Until(screen => !screen.Contains("[video"));

            app.Run("click tv2");
            app.Until(screen => screen.Contains("[video playing") && screen.Contains("of 2 s]"));
            var second = Object.FindObjectOfType<VideoPlayer>().url;
            Assert.StartsWith(AppPath.Cache, second);
            // The same-named files get distinct cache paths, and the first file still exists after
            // the second has played.
            Assert.NotEqual(first, second);
            Assert.True(File.Exists(first));
        }

        [Fact]
        public void ASoundPlaysUntilItIsStopped()
        {
            using var app = Loft();
            app.Run("click rug");
            app.UntilShown("[sound playing bell.wav]");
            app.Run("click stopSoundButton");
            app.UntilShown("[sound stopped bell.wav]");
        }

        [Fact]
        public void ALinkOpens()
        {
            using var app = Loft();
            app.Run("click label");
            Assert.Equal("https://example.com/loft", Application.LastOpenedUrl);
        }

        [Fact]
        public void GoToMovesToItsPoint()
        {
            using var app = Loft();
            app.Run("click door");
            app.UntilShown("PointTitle \"Balcony\"");
        }

        [Fact]
        public void ATourActionPlaysTheOtherTour()
        {
            using var app = Loft();
            app.Run("click way");
            // The other tour starts at the action's point, Kitchen, with no overlays and no badge
            // on screen.
            app.Until(screen => screen.Contains("PointTitle \"Kitchen\"") && !screen.Contains("Overlays") && !screen.Contains("TourBadgeView"));
            // From its badge the same tour starts at its own start point.
            app.Run("key Escape");
            // Escape returns to the tour list the loft was played from.
            app.Until(screen => screen.Contains("Loft: living area") && !screen.Contains("PointTitle"));
            app.Run("click ClickToEstates");
            // Played from its badge, the villa tour starts at Hall, its own start point.
            PlayerTests.Play(app, "Seaside villa", "Villa: ground floor", "Hall");
        }

        [Fact]
        public void ToggleOverlayHidesTheOtherOverlaysAndShowsThemAgain()
        {
            using var app = Loft();
            // The first click leaves only the rug on screen, and the second brings the others
            // back.
            app.Run("click rug");
            app.Until(screen => screen.Contains("rug") && !screen.Contains("Open plan") && !screen.Contains("door"));
            app.Run("click rug");
            app.Until(screen => screen.Contains("Open plan") && screen.Contains("door"));
        }
    }
}
