/*
 * Plays tours on the monitor through an AppSession: choosing an estate, launching a tour from its
 * badge and waiting for the start point's title. Play and Launch are shared with other test
 * classes; Play opens the estate and hands on to Launch, which clicks the badge's show button.
 * Other checks read the scene directly through Find by object name or FindObjectOfType, while the
 * printed screen confirms what shows. View parses the camera's heading and pitch out of that
 * printed screen.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using App.Presentation;
using App.Presentation.Minimap;
using App.View.ButtonsBar;
using Core.TourBuilder.Spectators;
using Domain.Entities;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// Playing a tour on the monitor: launching it, moving, the minimap, the dollhouse, the volume
    /// and leaving.
    /// </summary>
    public class PlayerTests
    {
        /// <summary>
        /// Expects the estate list on screen and ends with the tour's given point shown.
        /// </summary>
        internal static void Play(AppSession app, string estate, string tour, string point)
        {
            app.UntilShown(estate);
            app.Run($"click {estate}");
            Launch(app, tour, point);
        }

        /// <summary>
        /// Expects the estate's tour list on screen and returns once the given point's title shows.
        /// </summary>
        internal static void Launch(AppSession app, string tour, string point)
        {
            app.UntilShown(tour);
            app.Run($"click {tour}/showButton");
            app.UntilShown($"PointTitle \"{point}\"");
        }

        /// <summary>
        /// First throws when no object of that type has the name, which fails the test at that
        /// point.
        /// </summary>
        private static T Find<T>(string name) where T : Component =>
            Object.FindObjectsOfType<T>().First(c => c.name == name);

        [Fact]
        public void ATourLaunchesFromItsBadgeAndByIdWithASpinnerThenItsStartPointFloorsAndBar()
        {
            using var app = new AppSession();
            app.UntilShown("Seaside villa");
            app.Run("click Seaside villa");
            app.UntilShown("Villa: ground floor");
            app.Run("click Villa: ground floor/showButton");
            // The spinner is already up right after the click, before the tour has loaded.
            Assert.True(Object.FindObjectOfType<FrontSpaceRouter>().tvSpinnerPage.gameObject.activeInHierarchy);
            // The ground-floor tour starts at Hall on floor 1, with floor 2 listed but off, the
            // exit button present and no dollhouse. The garden badge is gone because the tour list
            // is hidden.
            app.Until(screen => screen.Contains("PointTitle \"Hall\"") && screen.Contains("Floor 1 \"Ground floor\" [on]")
                                && screen.Contains("Floor 2 \"Floor 2\" [off]") && screen.Contains("IntentToLobby [button]")
                                && !screen.Contains("Dollhouse") && !screen.Contains("Villa: garden"));
            // Once the tour shows, the spinner is gone.
            Assert.False(Object.FindObjectOfType<FrontSpaceRouter>().tvSpinnerPage.gameObject.activeInHierarchy);

            app.Run("key Escape");
            app.UntilShown("Villa: garden");
            // Launching by id goes straight to tour 1004's start point.
            app.Run("click Launch");
            app.Run("type input 1004");
            app.Run("click submitButton");
            app.UntilShown("PointTitle \"Living room\"");
        }

        [Fact]
        public void ADownloadedTourPlaysWithTheServerStopped()
        {
            using var app = new AppSession();
            app.UntilShown("Seaside villa");
            app.Run("click Seaside villa");
            app.UntilShown("Villa: ground floor");
            // The download button stores the tour. The badge view listing its title is taken as
            // the end of the download.
            app.Run("click Villa: ground floor/downloadButton");
            app.Until(screen => Regex.IsMatch(screen, "TourBadgeView\\(Clone\\)\\s+title \"Villa: ground floor\""));

            // With the server disposed, the restart must rely on the downloaded files for the
            // lobby, the launch and the move to Kitchen.
            app.Server.Dispose();
            app.Restart();
            Play(app, "Seaside villa", "Villa: ground floor", "Hall");
            app.Run("click Kitchen");
            app.UntilShown("PointTitle \"Kitchen\"");
        }

        [Fact]
        public void ATourThatCannotBeLaunchedShowsItsToastAndReturnsToTheLobby()
        {
            using var app = new AppSession();
            // Without this panorama file, tour 1005's launch fails.
            File.Delete(Path.Combine(app.Data, "tours", "1005", "pano-1-1024.jpg"));
            app.UntilShown("City loft");
            app.Run("click City loft");
            app.UntilShown("Loft: roof terrace");
            app.Run("click Loft: roof terrace/showButton");

            // The toast wraps the launcher's error in the cannot-be-launched text.
            app.UntilShown(R.TourCannotBeLaunched_f.Localized(R.LauncherError.Localized()));
            app.Until(screen => screen.Contains("Loft: roof terrace") && !screen.Contains("PointTitle"));
            // The Tour object has no children left, so the failed launch leaves nothing in the
            // scene.
            Assert.Empty(GameObject.Find("Tour").transform.Cast<Transform>());
        }

        [Fact]
        public void AClickOnAnotherPointOfThePanoramaGoesThere()
        {
            using var app = new AppSession();
            Play(app, "City loft", "Loft: living area", "Living room");

            app.Run("click Balcony");

            app.UntilShown("PointTitle \"Balcony\"");
            // Only the current point's panorama renders, and it has a texture.
            var panorama = Find<Renderer>("Balcony");
            Assert.True(panorama.enabled && panorama.material.mainTexture != null);
            Assert.False(Find<Renderer>("Living room").enabled);
        }

        [Fact]
        public void TheMinimapListsTheFloorsFollowsTheSpectatorAndMovesWhereItIsClicked()
        {
            using var app = new AppSession();
            Play(app, "Seaside villa", "Villa: ground floor", "Hall");
            var map = Find<RawImage>("MinimapImage");
            var marker = (RectTransform)Object.FindObjectOfType<Marker>().transform;
            var ground = map.texture;

            app.Run("click Kitchen");
            app.UntilShown("PointTitle \"Kitchen\"");
            // The box around the points, a metre wider: x -5..1, z -1..4 on a map 200 px square; the
            // view looks along the meta's x, a yaw of 270 degrees.
            Assert.True(PlayerLoop.RunUntil(() => Vector2.Distance(marker.anchoredPosition, new Vector2(33.3f, 80)) < 0.5f));
            // The marker's rotation is 90 for that yaw of 270, to one decimal place.
            Assert.Equal(90, marker.localEulerAngles.z, 1);

            app.Run("click Floor 2");
            app.UntilShown("Floor 2 \"Floor 2\" [on]");
            // Choosing Floor 2 replaces the map texture with another one.
            Assert.True(PlayerLoop.RunUntil(() => map.texture != ground && map.texture != null));
            // The pointer is placed before the click on MinimapImage, and this spot on the floor-2
            // map must lead to Bedroom.
            app.Run("mouse 1853 160");
            app.Run("click MinimapImage");
            app.UntilShown("PointTitle \"Bedroom\"");
        }

        [Fact]
        public void TheBarSwitchesToTheDollhouseAndBackOnlyOnATourThatHasOne()
        {
            using var app = new AppSession();
            Play(app, "Seaside villa", "Villa: ground floor", "Hall");
            // The ground floor has no dollhouse, so the bar offers none.
            Assert.DoesNotContain("Dollhouse", Host.Commands.Show());
            app.Run("click IntentToLobby");
            Launch(app, "Villa: first floor", "Landing");
            app.UntilShown("Dollhouse [off]");

            app.Run("click Dollhouse");
            app.UntilShown("Dollhouse [on]");
            var spectator = Object.FindObjectOfType<Spectator>();
            var model = Find<Renderer>("Dollhouse");
            // The spectator rises above 5 and the model renders, while the landing's panorama is
            // hidden.
            Assert.True(PlayerLoop.RunUntil(() => spectator.Position.y > 5 && model.enabled));
            Assert.False(Find<Renderer>("Landing").enabled);

            app.Run("click Dollhouse");
            app.UntilShown("Dollhouse [off]");
            Assert.True(PlayerLoop.RunUntil(() => Find<Renderer>("Landing").enabled && !model.enabled));
            // Leaving the dollhouse brings the spectator back to (-1, 1.6, 1), within 0.001, with
            // the landing shown again.
            Assert.True(Vector3.Distance(new Vector3(-1, 1.6f, 1), spectator.Position) < 1e-3f);
        }

        [Fact]
        public void TheVolumeSliderSetsTheTourVolumeMutesAtZeroAndIsRestoredOnTheNextTour()
        {
            using var app = new AppSession();
            Play(app, "Seaside villa", "Villa: garden", "Gate");
            // Waits until the garden tour's sound plays.
            Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<AudioSource>().Any(s => s.isPlaying)));

            // A slider value of 40 gives a listener volume of 0.4.
            app.Run("type Volume 40");
            Assert.Equal(0.4f, AudioListener.volume, 3);
            // At 0, every source is muted as well, and 0 is saved to the configuration as an
            // integer.
            app.Run("type Volume 0");
            Assert.Equal(0, AudioListener.volume);
            Assert.All(Object.FindObjectsOfType<AudioSource>(), source => Assert.True(source.mute));
            Assert.Equal(0, JObject.Parse(File.ReadAllText(AppPath.ConfigPath))["Volume"].Value<int>());

            app.Run("key Escape");
            // The listener is forced back to 1, so the 0 read after the next launch must come from
            // the launch itself.
            AudioListener.volume = 1;
            Launch(app, "Villa: garden", "Gate");
            Assert.Equal(0, AudioListener.volume);
            Assert.Equal(0, Object.FindObjectOfType<VolumeSlider>().Value);
            Assert.All(Object.FindObjectsOfType<AudioSource>(), source => Assert.True(source.mute));
        }

        [Fact]
        public void TheArrowKeysTurnTheViewAStepAPress()
        {
            using var app = new AppSession();
            Play(app, "Seaside villa", "Villa: garden", "Gate");
            // The starting view, as printed, before any key is pressed.
            var (heading, pitch) = View();
            app.Run("key RightArrow");
            app.Run("key RightArrow");
            // Two presses add 10 degrees, 5 each, wrapping at 360, so a heading of 355 becomes 5.
            Assert.Equal(((heading + 10) % 360, pitch), View());
            app.Run("key UpArrow");
            // Up raises the pitch by 5 and leaves the heading as it was.
            Assert.Equal(((heading + 10) % 360, pitch + 5), View());
        }

        /// <summary>The heading and pitch that `show` prints for the main camera.</summary>
        private static (int, int) View()
        {
            // Pitch may be negative. If the pattern is missing, int.Parse of the empty group
            // throws and the test fails.
            var view = Regex.Match(Host.Commands.Show(), @"\[heading (\d+), pitch (-?\d+)\]");
            return (int.Parse(view.Groups[1].Value), int.Parse(view.Groups[2].Value));
        }

        [Fact]
        public void EscapeAndTheExitButtonStopTheTourAndReturnToTheTourList()
        {
            using var app = new AppSession();
            Play(app, "Seaside villa", "Villa: garden", "Gate");
            // Escape stops the tour, returns to the tour list and empties the Tour object.
            app.Run("key Escape");
            app.Until(screen => screen.Contains("Villa: garden") && !screen.Contains("PointTitle"));
            Assert.Empty(GameObject.Find("Tour").transform.Cast<Transform>());

            Launch(app, "Villa: garden", "Gate");
            // The exit button on the bar does the same as Escape.
            app.Run("click IntentToLobby");
            app.Until(screen => screen.Contains("Villa: garden") && !screen.Contains("PointTitle"));
        }
    }
}
