/*
 * Builds buttons bars at runtime by instantiating the same prefab once per button under a parent,
 * then setting its name, tooltip text, icon and click handler. ConfigureForPlay adds an optional
 * dollhouse swap button and an optional headset button, then an exit button that returns to the
 * lobby. ConfigureForLobby adds settings, launch, an optional headset button, fullscreen and an
 * application quit button. Each instantiated button becomes the last child of the parent, so the
 * bar shows the buttons in the order they are created. The prefab must carry Button, Image and
 * Tooltip components, because every builder calls GetComponent for all three.
 */
using System;
using App.Gateways.TourLauncher;
using App.Presentation.TooltipComponents;
using Domain.Entities;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Localization = Domain.Entities.Localization;

namespace App.Presentation {
    public class LobbyButtonsBarConfigurator {
        /// <summary>
        /// Returns a factory closed over the prefab and parent. The name it is given becomes both
        /// the GameObject name and the tooltip text, and a click runs the action with no arguments.
        /// </summary>
        private static Action<string, Sprite, Action> GetCreateAction(GameObject prefab, Transform parent) {
            return (name, sprite, action) => {
                var instance = UnityEngine.Object.Instantiate(prefab, parent);
                instance.name = name;
                instance.GetComponent<Button>().OnClickAsObservable().Subscribe(unit => action());
                // overrideSprite replaces the displayed icon without changing the prefab's own
                // base sprite.
                instance.GetComponent<Image>().overrideSprite = sprite;
                instance.GetComponent<Tooltip>().Text = name;
            };
        }
        
        /// <summary>
        /// Same as GetCreateAction, except that the click handler receives the new button's Image
        /// so it can swap its own icon after acting.
        /// </summary>
        private static Action<string, Sprite, Action<Image>> GetCreateWithClosureImageAction(GameObject prefab, Transform parent) {
            return (name, sprite, action) => {
                var instance = UnityEngine.Object.Instantiate(prefab, parent);
                instance.name = name;
                var img = instance.GetComponent<Image>();
                instance.GetComponent<Button>().OnClickAsObservable().Subscribe(unit => action(img));
                img.overrideSprite = sprite;
                instance.GetComponent<Tooltip>().Text = name;
            };
        }

        public static void ConfigureForPlay(ManipulatingManager manman, UltimateUiController uiController, bool hasDollhouse, bool hasHeadset, Transform parent, ButtonsBarScriptableObject scr) {
            var create = GetCreateAction(scr.Prefab, parent);
            var createWithImage = GetCreateWithClosureImageAction(scr.Prefab, parent);

            // The dollhouse button is built by hand because its icon follows a reactive property
            // rather than changing directly on click.
            if (hasDollhouse) {
                var instance = UnityEngine.Object.Instantiate(scr.Prefab, parent);
                instance.name = Localization.Localized(R.SwapDollhouse);
                
                var img = instance.GetComponent<Image>();

                instance.GetComponent<Button>().OnClickAsObservable().Subscribe(unit => {
                    // Asks for the opposite of the current IsRegular value. If TryChangeState
                    // ignores the request, for example during a transition, IsRegular keeps its
                    // value and the icon does not change.
                    manman.ultimateDollhouseState.TryChangeState(!manman.ultimateDollhouseState.IsRegular.Value);
                });

                // A ReactiveProperty emits its current value when subscribed to, so the icon is
                // already set when the button is created.
                var subscription = manman.ultimateDollhouseState.IsRegular.Subscribe(isRegular => {
                    img.overrideSprite = isRegular ? scr.Dollhouse : scr.Regular;
                });

                // Skip(1) drops the current value that IsDollohuseDed emits on subscribe, and
                // Take(1) then takes its next change. That first later change ends the icon
                // subscription.
                manman.ultimateDollhouseState.IsDollohuseDed.Skip(1).Take(1).Subscribe(isDead => {
                    subscription.Dispose();
                });

                instance.GetComponent<Tooltip>().Text = instance.name;
            }

            if (hasHeadset) {
                // A local function, so IsInVr is read again on every call and the icon reflects
                // the state after Switch.
                Sprite HeadsetSprite() => !manman.IsInVr ? scr.HeadsetOn : scr.HeadsetOff;

                createWithImage(Localization.Localized(R.Headset), HeadsetSprite(), image => {
                    manman.Switch();
                    image.overrideSprite = HeadsetSprite();
                });
            }

            // In play mode the exit button calls IntentToLobby rather than quitting the
            // application.
            create(Localization.Localized(R.Exit), scr.Quit, uiController.IntentToLobby);
        }
        
        public static void ConfigureForLobby(ManipulatingManager manman, UltimateUiController uiController, bool hasHeadset, MonitorSpaceRouter monitorSpaceRouter, Transform parent, ButtonsBarScriptableObject scr) {
            var create = GetCreateAction(scr.Prefab, parent);
            var createWithImage = GetCreateWithClosureImageAction(scr.Prefab, parent);

            create(Localization.Localized(R.Settings), scr.Settings, monitorSpaceRouter.OpenSettingsModal);
            create(Localization.Localized(R.Launch), scr.LaunchTourById, monitorSpaceRouter.OpenLaunchByIdModal);
            
            if (hasHeadset) {
                Sprite HeadsetSprite() => !manman.IsInVr ? scr.HeadsetOn : scr.HeadsetOff;

                createWithImage(Localization.Localized(R.Headset), HeadsetSprite(), image => {
                    manman.Switch();
                    image.overrideSprite = HeadsetSprite();
                });
            }

            createWithImage(Localization.Localized(R.FullScreen), scr.FullscreenOff, image => {
                // The mode is computed before SetScreenMode runs, and the icon follows that
                // requested mode: entering fullscreen shows FullscreenOff and entering windowed
                // shows FullscreenOn.
                var mode = uiController.IsInFullscreen ? UltimateUiController.ScreenMode.Windowed : UltimateUiController.ScreenMode.Fullscreen;
                uiController.SetScreenMode(mode);
                image.overrideSprite = mode == UltimateUiController.ScreenMode.Fullscreen ? scr.FullscreenOff : scr.FullscreenOn;
            });

            create(Localization.Localized(R.Exit), scr.Quit, uiController.ApplicationQuit);
        }
    }
}
