using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using App.Violation;
using Domain.Entities;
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
            Assert.True(File.Exists(Path.Combine(AppPath.Cache, "cache.db")));
            Assert.Equal("3.2.1", File.ReadAllText(Path.Combine(AppPath.Cache, "VERSION.txt")));
        }

        [Fact]
        public void OwnTabAsksToSignInWhileSignedOut()
        {
            using var app = new AppSession();
            app.Until(screen => screen.Contains("Seaside villa") && screen.Contains("activePortfolioEstates"));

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

            app.Run("click ClickToEstates");
            app.Until(screen => screen.Contains("City loft") && !screen.Contains("Villa: garden"));
        }

        [Fact]
        public void OfflineTheCachedEstatesAndTheConnectionToastAppear()
        {
            using var app = new AppSession();
            app.UntilShown("City loft");

            app.Server.Dispose();
            app.Restart();

            app.UntilShown(R.Toast_BadConnection.Localized());
            app.UntilShown("City loft");
        }

        [Fact]
        public void CamBoxShowsTheBrandingCubemapElseThePlaceholder()
        {
            using (var app = new AppSession())
            {
                var box = Object.FindObjectOfType<CamBox>();
                Assert.True(PlayerLoop.RunUntil(() => box.IsCubemapReady));
            }

            var branding = Path.Combine(AppPath.Roaming, "Branding", "BackgroundCubemaps");
            Directory.CreateDirectory(branding);
            var face = new Texture2D(4, 4).EncodeToPNG();
            for (var i = 0; i < 6; i++) File.WriteAllBytes(Path.Combine(branding, $"{i}.png"), face);
            try
            {
                using var app = new AppSession();
                var material = Object.FindObjectOfType<CamBox>().GetComponent<Renderer>().sharedMaterial;
                Assert.True(PlayerLoop.RunUntil(() => material.GetTexture("txA5")?.width == 4));
            }
            finally
            {
                Directory.Delete(Path.Combine(AppPath.Roaming, "Branding"), true);
            }
        }
    }
}
