/*
 * Picks a direction from the touchpad axis as soon as it passes the dead zone, with no press
 * needed. That direction is held until the axis comes back near the center, and then it returns to
 * None.
 */
using HTC.UnityPlugin.Vive;
using UniRx;
using UnityEngine;

namespace App.Gateways.VrStuff
{
    public class OculusDirectionButtonsControl : VrControllerDirectionButtonsControl
    {
        public override void Eval()
        {
            var axis = device.GetAxis(Valve.VR.EVRButtonId.k_EButton_SteamVR_Touchpad); 


            if (Button.Value == VrController.VrButton.None)
            {
                Button.Value = GetButtonByAxis(axis, DeadZone);
                return;
            }
            
            // A squared magnitude of 0.2 is about 0.45 of full deflection, so a small drift toward
            // the center keeps the current direction.
            if (axis.sqrMagnitude < 0.2f)
            {
                Button.Value = VrController.VrButton.None;
            }
            
        }

        public OculusDirectionButtonsControl(SteamVR_Controller.Device device, ReactiveProperty<VrController.VrButton> button, float deadZone) : base(device, button, deadZone)
        {
        }
    }
}
