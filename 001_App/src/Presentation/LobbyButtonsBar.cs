/*
 * Holds the prefab and sprites used to build a buttons bar, and a scene component that wires five
 * fixed lobby buttons to quit, headset toggle, fullscreen toggle, launch-by-id and settings
 * actions. The click subscriptions are made once in Awake, while OnEnable brings the headset and
 * fullscreen icons back in line with the current state and shows the headset button only when a
 * headset is reported. Each toggle handler first changes the state and then reads it back to
 * choose the icon. While in VR or fullscreen the icon is the Off sprite, and otherwise it is the
 * On sprite.
 */
using App.Gateways;
using App.Gateways.TourLauncher;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace App.Presentation {
    /// <summary>
    /// Asset holding the button prefab and every icon that LobbyButtonsBarConfigurator uses when it
    /// builds bars at runtime.
    /// </summary>
    [CreateAssetMenu(fileName = "ButtonsBarScriptableObject", menuName = "Custom/ButtonsBarScriptableObject", order = 1)]
    public class ButtonsBarScriptableObject : ScriptableObject {
        [SerializeField] public GameObject Prefab;
        [SerializeField] public Sprite Quit;
        [SerializeField] public Sprite Settings;
        [SerializeField] public Sprite LaunchTourById;
        [SerializeField] public Sprite HeadsetOn;
        [SerializeField] public Sprite HeadsetOff;
        [SerializeField] public Sprite FullscreenOn;
        [SerializeField] public Sprite FullscreenOff;
        [SerializeField] public Sprite Dollhouse;
        [SerializeField] public Sprite Regular;
    }

    public class LobbyButtonsBar : MonoBehaviour {
        [SerializeField]
        private Button Quit;
        [SerializeField]
        private Button Headset;
        [SerializeField]
        private Button Fullscreen;
        [SerializeField]
        private Button LaunchTourById;
        [SerializeField]
        private Button Settings;
        
        [SerializeField]
        private Image FullscreenImage;
        [SerializeField]
        private Sprite FullscreenOn;
        [SerializeField]
        private Sprite FullscreenOff;
        
        [SerializeField]
        private Image HeadsetImage;
        [SerializeField]
        private Sprite HeadsetOn;
        [SerializeField]
        private Sprite HeadsetOff;

        [Inject]
        private ManipulatingManager manman;
        
        [Inject]
        private UltimateUiController uiController;

        [Inject]
        private HasHeadsetRepository HasHeadsetRepository;

        [Inject]
        private MonitorSpaceRouter monitorSpaceRouter;

        /// <summary>
        /// These subscriptions are made in Awake, so they exist before the first OnEnable refreshes
        /// the icons.
        /// </summary>
        private void Awake() {
            Quit.OnClickAsObservable().Subscribe(unit => {
                uiController.ApplicationQuit();
            });
            
            Headset.OnClickAsObservable().Subscribe(unit => {
                // The icon is picked after Switch, from IsInVr as read back, so it follows the
                // state actually reached rather than the one requested.
                manman.Switch();
                UpdVrTvButtonSprite(manman.IsInVr);
            });

            Fullscreen.OnClickAsObservable().Subscribe(unit => {
                // The next mode is the opposite of IsInFullscreen. The icon is then refreshed from
                // IsInFullscreen read again after the call.
                uiController.SetScreenMode(uiController.IsInFullscreen ? UltimateUiController.ScreenMode.Windowed : UltimateUiController.ScreenMode.Fullscreen);
                UpdChangeScreenModeButtonSprite(uiController.IsInFullscreen);
            });

            LaunchTourById.OnClickAsObservable().Subscribe(unit => {
                monitorSpaceRouter.OpenLaunchByIdModal();
            });
            
            Settings.OnClickAsObservable().Subscribe(unit => {
                monitorSpaceRouter.OpenSettingsModal();
            });
        }

        /// <summary>
        /// Runs on every enable, so the icons match the current state even if that state changed
        /// while the bar was inactive.
        /// </summary>
        private void OnEnable() {
            UpdVrTvButtonSprite(manman.IsInVr);
            UpdChangeScreenModeButtonSprite(uiController.IsInFullscreen);
            
            // The headset button is hidden when the repository reports no headset, and shown again
            // on the next enable if one is reported.
            Headset.gameObject.SetActive(HasHeadsetRepository.Has);
        }

        private void UpdVrTvButtonSprite(bool isVr) {
            // In VR this shows HeadsetOff, and outside VR it shows HeadsetOn.
            HeadsetImage.sprite = isVr ? HeadsetOff : HeadsetOn;
        }

        private void UpdChangeScreenModeButtonSprite(bool isFullscreen) {
            // In fullscreen this shows FullscreenOff, and in windowed mode it shows FullscreenOn.
            FullscreenImage.sprite = isFullscreen ? FullscreenOff : FullscreenOn;
        }
    }
}
