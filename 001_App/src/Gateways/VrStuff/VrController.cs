using System;
using UniRx;
using UnityEngine;
using Valve.VR;

namespace App.Gateways.VrStuff
{
    /// <summary>
    /// A hand controller of the headset: whether its trigger is held, and its touchpad read as four
    /// direction buttons (pressed on a Vive pad, tilted on an Oculus stick).
    /// </summary>
    public class VrController : MonoBehaviour
    {
        public enum VrButton
        {
            None,
            Up,
            Down,
            Left,
            Right
        }

        [SerializeField] private int deviceIndex;
        [SerializeField] private bool oculus;
        [SerializeField] private float deadZone = 0.5f;

        private readonly ReactiveProperty<bool> trigger = new ReactiveProperty<bool>(false);
        private readonly ReactiveProperty<VrButton> button = new ReactiveProperty<VrButton>(VrButton.None);
        private VrControllerDirectionButtonsControl directions;

        public IObservable<bool> Trigger => trigger;

        public IObservable<VrButton> Button => button;

        private void Awake()
        {
            var device = SteamVR_Controller.Input(deviceIndex);
            directions = oculus
                ? (VrControllerDirectionButtonsControl) new OculusDirectionButtonsControl(device, button, deadZone)
                : new ViveDirectionButtonsControl(device, button, deadZone);
        }

        private void Update()
        {
            trigger.Value = SteamVR_Controller.Input(deviceIndex).GetPress(EVRButtonId.k_EButton_SteamVR_Trigger);
            directions.Eval();
        }
    }
}
