/*
 * Runs the app with a simulated headset and drives it through AppSession commands and controller
 * input. InVr turns the simulation on and starts a session, ToVr switches the lobby bar's toggle
 * to VR and opens Seaside villa, and Play starts a tour and waits for the caption of its starting
 * point. The class is IDisposable so xUnit turns the simulation off after each test. The tests
 * cover the swap to the rig and back, moving, turning, the reticle, the VR minimap, leaving a
 * tour, and hints for each HintMode.
 */
using System;
using System.IO;
using App.Gateways.TourLauncher;
using App.Gateways.VrStuff;
using App.Presentation.Minimap;
using Core.TourBuilder.Spectators;
using Domain.Entities;
using HTC.UnityPlugin.Pointer3D;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR;
using Xunit;
using Object = UnityEngine.Object;

namespace App.Tests
{
    /// <summary>
    /// The player in a headset: the switch to the VR rig, the controllers, pointer, reticle and VR
    /// minimap in a tour, and the hints.
    /// </summary>
    public class VrTests : IDisposable
    {
        /// <summary>The program started with a headset on, switched to it from the lobby's bar, in an estate's tours.</summary>
        private static AppSession InVr()
        {
            // The simulation is on before the session starts, so the app sees a headset from its
            // launch.
            XRSettings.SimulateHeadset(true);
            var app = new AppSession();
            ToVr(app);
            return app;
        }

        private static void ToVr(AppSession app)
        {
            // Waiting for the off state first makes the click a switch to VR rather than back.
            app.UntilShown("VRTVModeToggle [off]");
            app.Run("click VRTVModeToggle");
            app.UntilShown("VRTVModeToggle [on]");
            app.UntilShown("Seaside villa");
            app.Run("click Seaside villa");
        }

        private static void Play(AppSession app, string tour = "Villa: ground floor", string point = "Hall")
        {
            app.UntilShown(tour);
            app.Run($"click {tour}/showButton");
            // The caption names the starting point, so seeing it means the tour has loaded.
            app.UntilShown($"caption \"{point}\"");
        }

        /// <summary>
        /// Yaw is the Spectator's turn about the vertical axis, in degrees from 0 to 360.
        /// </summary>
        private static float Yaw => Object.FindObjectOfType<Spectator>().Rotation.eulerAngles.y;

        public void Dispose() => XRSettings.SimulateHeadset(false);

        [Fact]
        public void WithAHeadsetTheBarSwitchesToTheVrRigAndBack()
        {
            using var app = InVr();
            // In VR no main camera may be enabled, and the rig must have both controllers.
            Assert.Null(Camera.main);
            Assert.Equal(2, Object.FindObjectsOfType<VrController>().Length);
            Assert.True(Object.FindObjectOfType<ManipulatingManager>().IsVr);

            app.Run("click VRTVModeToggle");
            // Both conditions are awaited, so the check fails if the toggle turns off while the
            // rig stays.
            app.Until(screen => screen.Contains("VRTVModeToggle [off]") && !screen.Contains("vrRig"));
            Assert.NotNull(Camera.main);
            Assert.Null(Object.FindObjectOfType<VrController>());
        }

        [Fact]
        public void InATourTheControllersMoveTurnPointWithTheReticleUseTheVrMinimapAndLeave()
        {
            using var app = InVr();
            Play(app);
            var map = GameObject.Find("VrMinimap");
            Assert.Contains(map.GetComponentsInChildren<Toggle>(), floor => floor.name == "Floor 1" && floor.isOn);
            app.Run("controller right up");
            app.UntilShown("caption \"Kitchen\"");
            // On the map, as on the monitor's: a sixth across the box of the points, two fifths up.
            var marker = (RectTransform)map.GetComponentInChildren<Marker>().transform;
            var size = map.GetComponentInChildren<MinimapView>().Size;
            // Dividing by Size turns the marker's anchored position into a fraction of the map,
            // checked within 0.01 while frames run.
            Assert.True(PlayerLoop.RunUntil(() => Vector2.Distance(marker.anchoredPosition / size, new Vector2(1 / 6f, 0.4f)) < 0.01f));

            app.Run("point Hall");
            var reticle = GameObject.Find("worldReticle").transform;
            // Pointing at a tour point puts the reticle on it within 1e-3 at scale 0.3; over the
            // minimap image it shrinks to 0.03.
            Assert.True(Vector3.Distance(GameObject.Find("Hall").transform.position, reticle.position) < 1e-3f && reticle.localScale.x == 0.3f);
            app.Run("controller right trigger");
            app.UntilShown("caption \"Hall\"");

            var yaw = Yaw;
            app.Run("controller right left press");
            for (var i = 0; i < 20; i++) PlayerLoop.Frame();
            app.Run("controller right left release");
            // DeltaAngle gives the signed shortest turn from the old yaw to the new, so holding
            // left for 20 frames must give a value from -180 to -1; a yaw going from 90 to 60
            // gives -30.
            Assert.InRange(Mathf.DeltaAngle(yaw, Yaw), -180, -1);

            app.Run("point VrMinimap/Floor 2");
            app.Run("controller right trigger");
            app.UntilShown("Floor 2 \"Floor 2\" [on]");
            // The two numbers are a position within the minimap image; a trigger there must move
            // to Bedroom.
            app.Run("point VrMinimapImage 0.665 0.8");
            Assert.Equal(0.03f, reticle.localScale.x);
            app.Run("controller right trigger");
            app.UntilShown("caption \"Bedroom\"");

            app.Run("controller left trigger");
            // A trigger on the left controller must move the raycaster under LeftController before
            // it can point.
            Assert.Equal("LeftController", Object.FindObjectOfType<Pointer3DRaycaster>().transform.parent.name);
            app.Run("point homeButton");
            app.Run("controller left trigger");
            // Leaving must return to the estate's tour list with no caption left.
            app.Until(screen => screen.Contains("Villa: garden") && !screen.Contains("caption"));

            Play(app, "Villa: garden", "Gate");
            app.Run("point backButton");
            app.Run("controller left trigger");
            app.Until(screen => screen.Contains("Villa: garden") && !screen.Contains("caption"));
        }

        [Fact]
        public void HintsShowOnPlayInVrAsTheHintModeSaysAndHideOnLeaving()
        {
            XRSettings.SimulateHeadset(true);
            // Not starting yet lets each launch's hint mode be written to the config before the
            // program reads it.
            using var app = new AppSession(start: false);
            // Each launch: the hint mode, then whether each play in VR shows the hints.
            foreach (var (mode, plays) in new[] { (HintMode.Every, new[] { true, true }), (HintMode.Once, new[] { true }), (HintMode.Once, new[] { false }), (HintMode.OncePerLaunch, new[] { true, false }) })
            {
                var config = JObject.Parse(File.ReadAllText(AppPath.ConfigPath));
                config["HintMode"] = (int)mode;
                File.WriteAllText(AppPath.ConfigPath, config.ToString());
                // The first pass starts the session and later passes restart it, so each mode is
                // read at a launch.
                if (app.Context == null) app.Start();
                else app.Restart();
                ToVr(app);
                foreach (var show in plays)
                {
                    Play(app);
                    app.Until(screen => screen.Contains("TriggerHint") == show && screen.Contains("TouchpadHint") == show);
                    app.Run("click IntentToLobby");
                    // Waiting until no hint is left checks that the hints hide on leaving the
                    // tour.
                    app.Until(screen => screen.Contains("Villa: garden") && !screen.Contains("Hint"));
                }
            }
        }
    }
}
