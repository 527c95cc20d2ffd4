/*
 * Connects both VR controllers to the pointer and the manipulator. The pointer starts on the right
 * controller. A trigger press on the other controller moves the pointer there, while a press on
 * the controller holding it fires a shot at the caster's hit point, unless that point lies on UI.
 * On the touchpad, up and down move along, and left and right send a sideways drag that ramps up
 * while held.
 */
using App.Gateways.VrStuff;
using UniRx;
using UnityEngine;

namespace App.Gateways.TourLauncher.Vr
{
    public class DirtyHackVrCastAttachConnectBehaviour : MonoBehaviour
    {
        [SerializeField]
        private PointerAttacher pointerAttacher;

        [SerializeField]
        private CasterListener caster;

        [SerializeField]
        private VrController left;

        [SerializeField]
        private VrController right;

        [SerializeField]
        private ManipulatorVR manipulator;

        private void Start()
        {
            pointerAttacher.AttachToRight();

            BindController(left);
            BindController(right);
        }

        private void BindController(VrController controller)
        {
            controller.Trigger.Where(isDown => isDown).Subscribe(_ =>
            {
                if (pointerAttacher.IsAttachedTo(controller.transform))
                {
                    if (caster.isActiveAndEnabled && !caster.IsOverUI())
                    {
                        manipulator.Shot.OnNext(caster.Point);
                    }
                }
                else
                {
                    // Compares against the left field to decide which attach call moves the
                    // pointer to this controller.
                    if (controller.Equals(left))
                        pointerAttacher.AttachToLeft();
                    else
                        pointerAttacher.AttachToRight();
                }
            });


            controller.Button.Where(b => b == VrController.VrButton.Up || b == VrController.VrButton.Down)
                .Subscribe(b =>
                {
                    manipulator.MoveAlong.OnNext(b == VrController.VrButton.Up ? 1 : -1);
                });
            controller.Button.Where(b => b == VrController.VrButton.Left || b == VrController.VrButton.Right).Subscribe(
                b =>
                {
                    // Resetting the timer makes each new left or right press ramp up from zero
                    // speed.
                    azimDirection = b == VrController.VrButton.Left ? -1 : 1;
                    timer         = 0;
                });

            controller.Button.Where(b => b == VrController.VrButton.None).Subscribe(btn => { azimDirection = 0; });
        }


        private int azimDirection;
        private float timer;

        private void Update()
        {
            // The timer grows while a side is held and falls three times as fast once released.
            // After it drops below zero, Drag stops being emitted until the next left or right
            // press.
            if (timer < 0) return;

            if (azimDirection != 0)
                timer += Time.deltaTime;
            else
                timer -= Time.deltaTime * 3;
            // Because Lerp clamps, the drag reaches 1.5 after one second held; at 0.5 s it is
            // 0.75. With no direction held it sends zero vectors while the timer decays.
            manipulator.Drag.OnNext(Vector2.right * AzimuthCalculator.Eval(1.5f, timer) * azimDirection);
        }
    }
}
