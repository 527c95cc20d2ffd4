using System;
using System.Linq;
using App.View.ButtonsBar;
using UnityEngine;
using UnityEngine.UI;

namespace App.View
{
    /// <summary>
    /// The bar of buttons under the lobby and the player. Each button is shown or hidden by its id;
    /// a press raises the event of its id, and the volume slider reports its value.
    /// </summary>
    public class ButtonsBarView : BaseView
    {
        [SerializeField] private ButtonBar[] buttons;
        [SerializeField] private VolumeSlider volumeSlider;
        [SerializeField] private Slider volume;

        public event Action<int> VolumeFire;
        public event Action<int> VolumeRecordFire;
        public event Action DollhouseFire;
        public event Action VRTVModeToggleFire;
        public event Action FullScreenToggleFire;
        public event Action IntentToLobbyFire;
        public event Action SettingsFire;
        public event Action LaunchFire;
        public event Action ApplicationQuitFire;

        private void Awake()
        {
            foreach (var button in buttons)
            {
                var id = button.type;
                var toggle = button.obj.GetComponent<Toggle>();
                if (toggle != null) toggle.onValueChanged.AddListener(_ => Fire(id));
                else button.obj.GetComponent<Button>()?.onClick.AddListener(() => Fire(id));
            }

            volume.onValueChanged.AddListener(value =>
            {
                volumeSlider.ChangeImage();
                VolumeFire?.Invoke((int) value);
            });
        }

        private void Fire(ButtonsBarEnum id)
        {
            switch (id)
            {
                case ButtonsBarEnum.Settings: SettingsFire?.Invoke(); break;
                case ButtonsBarEnum.Launch: LaunchFire?.Invoke(); break;
                case ButtonsBarEnum.ApplicationQuit: ApplicationQuitFire?.Invoke(); break;
                case ButtonsBarEnum.Dollhouse: DollhouseFire?.Invoke(); break;
                case ButtonsBarEnum.IntentToLobby: IntentToLobbyFire?.Invoke(); break;
                case ButtonsBarEnum.VRTVModeToggle: VRTVModeToggleFire?.Invoke(); break;
                case ButtonsBarEnum.FullScreenToggle: FullScreenToggleFire?.Invoke(); break;
            }
        }

        public override void Show() => gameObject.SetActive(true);

        public override void Hide() => gameObject.SetActive(false);

        public void SetActive(ButtonsBarEnum id, bool active)
        {
            foreach (var button in buttons.Where(b => b.type == id)) button.obj.SetActive(active);
        }

        /// <summary>
        /// Sets the slider and reports the value to VolumeFire, even when it is unchanged.
        /// </summary>
        public void SetVolume(int value)
        {
            volume.SetValueWithoutNotify(value);
            volumeSlider.ChangeImage();
            VolumeFire?.Invoke(value);
        }

        /// <summary>
        /// The slider closed on this value, which is the one to keep.
        /// </summary>
        public void ClickCloseValue(int value) => VolumeRecordFire?.Invoke(value);

        public void SetValueDollhouseToggle(bool value) => SetToggle(ButtonsBarEnum.Dollhouse, value);

        public void SetValueVRTVModeToggle(bool value) => SetToggle(ButtonsBarEnum.VRTVModeToggle, value);

        public void SetValueFullScreenToggle(bool value) => SetToggle(ButtonsBarEnum.FullScreenToggle, value);

        private void SetToggle(ButtonsBarEnum id, bool value)
        {
            foreach (var button in buttons.Where(b => b.type == id)) button.obj.GetComponent<Toggle>().SetIsOnWithoutNotify(value);
        }
    }
}
