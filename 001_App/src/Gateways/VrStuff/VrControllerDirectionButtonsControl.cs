/*
 * Base for turning a controller's touchpad into one directional button, written into a reactive
 * property passed in by the caller. Subclasses decide in Eval when to set the button and when to
 * clear it.
 */
using UniRx;
using UnityEngine;

namespace App.Gateways.VrStuff
{
    public abstract class VrControllerDirectionButtonsControl
    {
        protected SteamVR_Controller.Device device;
        protected readonly ReactiveProperty<VrController.VrButton> Button;
        protected readonly float DeadZone;

        protected VrControllerDirectionButtonsControl(SteamVR_Controller.Device device, ReactiveProperty<VrController.VrButton> button, float deadZone)
        {
            this.device = device;
            Button = button;
            DeadZone = deadZone;
        }

        public abstract void Eval();

        protected static VrController.VrButton GetButtonByAxis(Vector2 axis, float deadzone)
        {
            // The horizontal axis wins: (0.6, 0.9) with a dead zone of 0.5 gives Right. A value
            // has to exceed the dead zone, not just equal it.
            if (Mathf.Abs(axis.x) > deadzone)
            {
                return axis.x > 0f ? VrController.VrButton.Right : VrController.VrButton.Left;
            }

            if (Mathf.Abs(axis.y) > deadzone)
            {
                return axis.y > 0f ? VrController.VrButton.Up : VrController.VrButton.Down;
            }

            return VrController.VrButton.None;
        }
    }
}
