/*
 * Runs the lobby end to end against the session's server: start-up, the two estate tabs, an
 * estate's tour list, and how these lists survive the server stopping. Offline tests first let the
 * lobby load online, then dispose the server and restart, so whatever shows afterwards came from
 * the cache. The late-preview test adds a listener that takes connections and never answers, which
 * holds one request open while the tab changes.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using App.Violation;
using Domain.Entities;
using Host;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// The lobby from the start: the cache and the estates panel, the own tab while signed out, the
    /// tours of an estate and back, the cached list offline, the background cam box.
    /// </summary>
    public class LobbyTests
    {
        [Fact]
        public void StartUpMigratesTheCacheAndListsThePortfolioEstates()
        {
            using var app = new AppSession();

            // The previews are the server's 8×8 images.
            app.Until(screen => screen.Contains("\"Seaside villa\"") && screen.Contains("\"City loft\"")
                                && Regex.Matches(screen, @"preview \[image 8x8\]").Count == 2);
            // Start-up leaves the cache database and the cache version file, whose text must match
            // exactly.
            Assert.True(File.Exists(Path.Combine(AppPath.Cache, "cache.db")));
            Assert.Equal("3.2.1", File.ReadAllText(Path.Combine(AppPath.Cache, "VERSION.txt")));
        }

        [Fact]
        public void OwnTabAsksToSignInWhileSignedOut()
        {
            using var app = new AppSession();
            app.Until(screen => screen.Contains("Seaside villa") && screen.Contains("activePortfolioEstates"));

            // While signed out, the own tab still becomes active, but the sign-in modal opens over
            // it.
            app.Run("click My estates");

            app.Until(screen => screen.Contains("AuthModal") && screen.Contains("loginField")
                                && screen.Contains("activeUserEstates") && !screen.Contains("activePortfolioEstates"));
        }

        [Fact]
        public void AnEstateShowsItsToursAndBackReturnsToTheEstates()
        {
            using var app = new AppSession();
            app.UntilShown("Seaside villa");

            app.Run("click Seaside villa");
            app.Until(screen => new[] { "Villa: ground floor", "Villa: first floor", "Villa: garden" }.All(screen.Contains)
                                && screen.Contains("estateTitleText \"Seaside villa\""));

            // ClickToEstates leaves the estate: its tours disappear and the other estate is listed
            // again.
            app.Run("click ClickToEstates");
            app.Until(screen => screen.Contains("City loft") && !screen.Contains("Villa: garden"));
        }

        [Fact]
        public void OfflineTheCachedEstatesAndTheConnectionToastAppear()
        {
            using var app = new AppSession();
            // Waiting for the list before stopping the server ensures that it has been cached.
            app.UntilShown("City loft");

            // With the server gone, the restart shows the connection toast and still lists the
            // estate from the cache.
            app.Server.Dispose();
            app.Restart();

            app.UntilShown(R.Toast_BadConnection.Localized());
            app.UntilShown("City loft");
        }

        [Fact]
        public void AListWhosePreviewsComeLastDoesNotReplaceTheTabChosenSince()
        {
            // A preview server that takes the request and does not answer until it stops.
            var slow = new TcpListener(IPAddress.Loopback, 0);
            // Port 0 lets the system pick a free port. The listener never accepts, so the preview
            // request connects and then waits.
            slow.Start();
            using var app = new AppSession(start: false);
            var estates = Path.Combine(app.Data, "estates.json");
            var json = JArray.Parse(File.ReadAllText(estates));
            // Only estate 202's preview points at the silent listener, so only the list holding it
            // is held up.
            json.SelectToken("$[?(@.id == 202)]")["preview"] = $"http://127.0.0.1:{((IPEndPoint)slow.LocalEndpoint).Port}/estate-202.png";
            File.WriteAllText(estates, json.ToString());
            app.Start();
            app.UntilShown("Seaside villa");
            SignInTests.Submit(app, "user@example.com", "secret", "activeUserEstates");
            // Pending turns true once the app's preview request has connected, that is, while the
            // own list is still loading.
            Assert.True(PlayerLoop.RunUntil(slow.Pending, 20));

            // The portfolio is chosen while the own list still waits for its preview.
            app.Run("click Portfolio");
            app.Until(screen => screen.Contains("activePortfolioEstates") && screen.Contains("Seaside villa"));
            // Stopping the listener ends the held request, and the following 2 s let the own list
            // finish.
            slow.Stop();
            PlayerLoop.RunFor(2);
            // The portfolio stays on screen, and the late own list with My flat does not replace
            // it.
            Assert.Contains("Seaside villa", Commands.Show());
            Assert.DoesNotContain("My flat", Commands.Show());
        }

        [Fact]
        public void OfflineAnEstateListsTheToursItLastHadOnline()
        {
            using var app = new AppSession();
            app.UntilShown("City loft");
            // By now the lobby has read the stored tour lists (its availability check waits 3 s).
            PlayerLoop.RunFor(4);
            var estates = Path.Combine(app.Data, "estates.json");
            var json = JArray.Parse(File.ReadAllText(estates));
            // Removes tour 1003 from its estate on the server; the assertions below show it as
            // Villa: garden.
            json.SelectTokens("$..tours[?(@.id == 1003)]").Single().Remove();
            File.WriteAllText(estates, json.ToString());

            // The estates panel refreshes the lists each time it shows.
            app.Run("click Seaside villa");
            // The first showing after the change is not checked for the garden. Only after going
            // back and reopening is the new list required.
            app.UntilShown("Villa: first floor");
            app.Run("click ClickToEstates");
            app.UntilShown("City loft");
            app.Run("click Seaside villa");
            app.Until(screen => screen.Contains("Villa: first floor") && !screen.Contains("Villa: garden"));

            // Offline, the estate lists the tours of its last online list, without the removed
            // one.
            app.Server.Dispose();
            app.Restart();
            app.UntilShown("Seaside villa");
            app.Run("click Seaside villa");
            app.Until(screen => screen.Contains("Villa: first floor") && !screen.Contains("Villa: garden"));
        }

        [Fact]
        public void CamBoxShowsTheBrandingCubemapElseThePlaceholder()
        {
            using (var app = new AppSession())
            {
                var box = Object.FindObjectOfType<CamBox>();
                // With no branding files, the cam box still reaches a ready cubemap.
                Assert.True(PlayerLoop.RunUntil(() => box.IsCubemapReady));
            }

            var branding = Path.Combine(AppPath.Roaming, "Branding", "BackgroundCubemaps");
            // Six 4×4 PNG faces named 0 to 5, one per cube side.
            Directory.CreateDirectory(branding);
            var face = new Texture2D(4, 4).EncodeToPNG();
            for (var i = 0; i < 6; i++) File.WriteAllBytes(Path.Combine(branding, $"{i}.png"), face);
            try
            {
                using var app = new AppSession();
                var material = Object.FindObjectOfType<CamBox>().GetComponent<Renderer>().sharedMaterial;
                // A width of 4, the size of the faces written above, is the sign that the branding
                // cubemap was loaded.
                Assert.True(PlayerLoop.RunUntil(() => material.GetTexture("txA5")?.width == 4));
            }
            finally
            {
                // Deleting the whole Branding folder keeps later sessions without branding.
                Directory.Delete(Path.Combine(AppPath.Roaming, "Branding"), true);
            }
        }
    }
}
