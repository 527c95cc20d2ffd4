/*
 * Drives the lobby's modals, bar and toasts through a running AppSession. Run sends commands such
 * as click, type and key, and Until or UntilShown waits until the printed screen matches. Tests
 * that change the configuration or the server's data before launch create the session unstarted
 * and call Start afterwards. Restart relaunches the app so that values read at start-up take
 * effect, and scene objects found before it are looked up again.
 */
using System.IO;
using System.Text.RegularExpressions;
using App.Gateways.TourLauncher;
using App.Presentation;
using App.Presentation.ToastComponent;
using Domain.Entities;
using Host;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.XR;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// The lobby's settings, update and launch-by-id modals, its bar and its toasts.
    /// </summary>
    public class LobbyModalTests
    {
        [Fact]
        public void SettingsAreShownFromTheConfigurationAndSavedToIt()
        {
            // Unstarted, so the configuration written below is what the settings modal reads
            // first.
            using var app = new AppSession(start: false);
            var config = JObject.Parse(File.ReadAllText(AppPath.ConfigPath));
            config["UseAzimuth"] = false;
            config["TeleportDistance"] = 3.5;
            File.WriteAllText(AppPath.ConfigPath, config.ToString());
            app.Start();

            app.UntilShown("Settings");
            app.Run("click Settings");
            // The two edited values show as written. Teleport is not edited, so [on] is what the
            // configuration already held.
            app.Until(screen => screen.Contains("[dropdown 0 of 'English', 'Русский']") && screen.Contains("useAzimuth [off]")
                                && screen.Contains("teleportToggle [on]") && screen.Contains("teleportDistance [input '3.5']"));
            app.Run("type dropdown Русский");
            app.UntilShown(R.hint_language_change.Localized());
            app.Run("click useAzimuth");
            app.Run("type teleportDistance 5");
            // 5 typed plus one step gives the 6 checked below.
            app.Run("click teleportDistancePlus");
            app.Run("click teleportToggle");
            // Turning teleport off disables the plus button. Waiting for that also lets every
            // earlier change land before the file is read.
            app.UntilShown("teleportDistancePlus [button, disabled]");

            config = JObject.Parse(File.ReadAllText(AppPath.ConfigPath));
            Assert.Equal(("ru", true, false, 6f), ((string) config["Lang"], (bool) config["UseAzimuth"], (bool) config["Teleport"], (float) config["TeleportDistance"]));
        }

        /// <summary>
        /// Rewrites the version announcement in the server's data and keeps its other fields, so
        /// the next start sees version 9.0.0 with the given critical flag.
        /// </summary>
        private static void AnnounceVersion(AppSession app, bool critical)
        {
            var version = Path.Combine(app.Data, "appVersion.json");
            var announced = JObject.Parse(File.ReadAllText(version));
            announced["current_version"] = "9.0.0";
            announced["critical"] = critical;
            File.WriteAllText(version, announced.ToString());
        }

        [Fact]
        public void ANewerVersionOpensTheUpdateModalWhichSkipsUnlessCritical()
        {
            using var app = new AppSession(start: false);
            AnnounceVersion(app, false);
            app.Start();

            app.Until(screen => screen.Contains("A new version of the application is available.") && screen.Contains("skipButton"));
            app.Run("click updateButton");
            Assert.Equal(app.Server.BaseUrl + "downloads/setup.exe", Application.LastOpenedUrl);
            app.Run("click skipButton");
            app.Until(screen => !screen.Contains("UpdateModal"));

            // The critical announcement is only picked up by the restart, after which the modal
            // offers no skip.
            AnnounceVersion(app, true);
            app.Restart();
            app.Until(screen => screen.Contains("UpdateModal") && screen.Contains("updateButton") && !screen.Contains("skipButton"));
        }

        [Fact]
        public void AnInvalidInputShowsItsMessageAndAnIdOrATourLinkAsksToPlayThatTour()
        {
            using var app = new AppSession();
            var requests = new StringWriter();
            // The server writes its request log here. The synchronized wrapper serialises those
            // writes with the reads in the wait below.
            app.Server.Log = TextWriter.Synchronized(requests);
            var ultimate = Object.FindObjectOfType<UltimateUiController>();
            // First a full tour link, then a bare id; either must end in a getMeta request for
            // that tour.
            foreach (var (input, tour) in new[] { ($"{app.Server.BaseUrl}tour/1003", 1003), ("1002", 1002) })
            {
                app.UntilShown("Launch");
                app.Run("click Launch");
                // Text that is neither an id nor a link shows the empty-input message, and the
                // modal stays open for the next entry.
                app.Run("type input no id");
                app.Run("click submitButton");
                app.UntilShown(R.Empty_Input_TourId.Localized());
                app.Run("type input " + input);
                app.Run("key Return");

                // \b keeps id=1003 from matching a longer id such as 10030. The log keeps both
                // rounds, so each round looks only for its own tour.
                app.Until(screen => !screen.Contains("LaunchByIdModal") && !ultimate.StateIs(UltimateUiController.State.Lobby)
                                    && Regex.IsMatch(requests.ToString(), $@"tours\.getMeta\?\S*&id={tour}\b"));
                // The restart brings a new scene, so the log is attached again and the controller
                // is looked up again.
                app.Restart();
                app.Server.Log = TextWriter.Synchronized(requests);
                ultimate = Object.FindObjectOfType<UltimateUiController>();
            }
        }

        [Fact]
        public void TheBarTogglesTheScreenModeSwitchesToTheHeadsetAndQuits()
        {
            using var app = new AppSession(start: false);
            app.Start();
            app.Until(screen => screen.Contains("FullScreenToggle [on]") && !screen.Contains("VRTVModeToggle"));
            app.Run("click FullScreenToggle");
            app.Until(screen => !Screen.fullScreen && screen.Contains("FullScreenToggle [off]"));
            app.Run("click FullScreenToggle");
            Assert.True(Screen.fullScreen);

            // Without a headset there is no VR toggle, so the headset is simulated before the
            // restart. The finally block clears the simulation so that later tests see none.
            XRSettings.SimulateHeadset(true);
            try
            {
                app.Restart();
                app.UntilShown("VRTVModeToggle [off]");
                app.Run("click VRTVModeToggle");
                app.Until(screen => screen.Contains("VRTVModeToggle [on]") && Object.FindObjectOfType<ManipulatingManager>().IsVr);
            }
            finally
            {
                XRSettings.SimulateHeadset(false);
            }

            app.Run("click ApplicationQuit");
            Assert.True(PlayerLoop.QuitRequested);
        }

        [Fact]
        public void ToastsAppearAndGoAfterTheirDuration()
        {
            using var app = new AppSession();
            Toast.ErrorToast("Something failed").Show();
            new Toast { text = "Something to know", type = Toast.Type.INFO, durationInSeconds = Toast.Long }.Show();
            // Shorter than its fade: it fades in and out at once.
            new Toast { text = "A glimpse", type = Toast.Type.INFO, durationInSeconds = 0.1f }.Show();
            app.Until(screen => screen.Contains("\"Something failed\"") && screen.Contains("\"Something to know\"") && screen.Contains("\"A glimpse\""));

            // After 2.5 s the error toast and the 0.1 s toast are gone while Toast.Long still
            // shows. Another 3 s, 5.5 s in all, ends it too, so Toast.Long with its fade lasts
            // between 2.5 and 5.5 s.
            PlayerLoop.RunFor(2.5f);
            Assert.DoesNotContain("Something failed", Commands.Show());
            Assert.DoesNotContain("A glimpse", Commands.Show());
            Assert.Contains("Something to know", Commands.Show());
            PlayerLoop.RunFor(3);
            Assert.DoesNotContain("Something to know", Commands.Show());
        }
    }
}
