/*
 * Reports a direction only on a touchpad press. The axis at press-down picks the button, which
 * stays set until the pad is released and then returns to None.
 */
using UniRx;
using Valve.VR;

namespace App.Gateways.VrStuff
{
    public class ViveDirectionButtonsControl : VrControllerDirectionButtonsControl
    {
        public override void Eval()
        {
            if (Button.Value == VrController.VrButton.None && device.GetPressDown(EVRButtonId.k_EButton_SteamVR_Touchpad))
            {
                Button.Value = GetButtonByAxis(device.GetAxis(EVRButtonId.k_EButton_SteamVR_Touchpad), DeadZone);
            }

            // Checked after the press-down step, so a press and release in the same frame ends at
            // None.
            if (device.GetPressUp(EVRButtonId.k_EButton_SteamVR_Touchpad))
            {
                Button.Value = VrController.VrButton.None;
            }
        }

        public ViveDirectionButtonsControl(SteamVR_Controller.Device device, ReactiveProperty<VrController.VrButton> button, float deadZone) : base(device, button, deadZone)
        {
        }
    }
}
