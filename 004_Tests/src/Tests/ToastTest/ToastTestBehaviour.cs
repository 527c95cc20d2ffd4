/*
 * Unity test behaviour that shows toasts on key presses through an injected ToastPresenter. Z
 * shows plain text with the duration in the message, X adds a button, C adds a button and an
 * inspector-assigned icon, and V shows an error-typed toast. Each toast is a Toast model wrapped
 * in a ShowToast intent and passed to Dispatch.
 */
#pragma warning disable 649

using System;
using UiKit.Toast;
using UnityEngine;
using Zenject;

namespace Tests.ToastTest
{
    public class ToastTestBehaviour : MonoBehaviour
    {
        [SerializeField]
        private Sprite upd_icon;

        [Inject]
        private ToastPresenter toastPresenter;

        private void Update()
        {
            // The int overload excludes 8, so durations run from 2 to 7 seconds; a new value is
            // drawn every frame whether or not a key is pressed.
            int seconds = UnityEngine.Random.Range(2, 8);

            if (Input.GetKeyDown(KeyCode.Z))
            {
                var model = new Toast
                {
                    text = $"Hello world {seconds}",
                    durationInSeconds = seconds
                };

                toastPresenter.Dispatch(new ToastIntent.ShowToast(model));
            }

            if (Input.GetKeyDown(KeyCode.X))
            {
                var model = new Toast
                {
                    durationInSeconds = seconds,
                    text = "Hello world",
                    buttonText = "Press me",
                    buttonAction = (hide) =>
                    {
                        Debug.Log("Button was pressed");
                        hide();
                    },
                };

                toastPresenter.Dispatch(new ToastIntent.ShowToast(model));
            }

            if (Input.GetKeyDown(KeyCode.C))
            {
                var model = new Toast
                {
                    durationInSeconds = seconds,
                    icon = upd_icon,
                    text = "Hello world",
                    buttonText = "Press me",
                    buttonAction = (hide) =>
                    {
                        Debug.Log("Button was pressed");
                        hide();
                    },
                };

                toastPresenter.Dispatch(new ToastIntent.ShowToast(model));
            }

            if (Input.GetKeyDown(KeyCode.V))
            {
                var model = new Toast
                {
                    durationInSeconds = seconds,
                    text = "ОЛЕРТ! ГОРИМ!",
                    type = Toast.Type.ERROR,
                };

                toastPresenter.Dispatch(new ToastIntent.ShowToast(model));
            }
        }
    }
}
