/*
 * Adds keyboard handling to the desktop launch-by-id window. Each frame, Tab moves focus between
 * the input field and the submit button, and Enter or keypad Enter submits through the wrapped
 * launch view.
 */
using App.Ui.Navigator;
using TMPro;
using UiKit.Connected;
using UiKit.LaunchById;
using UiKit.Navigator;
using UiKit.Settings;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace App.Ui.LaunchById
{
    public class LaunchByIdDesktopView : ConnectedView
    {

        [SerializeField] private TMP_InputField input;
        [SerializeField] private Button submitButton;
        [SerializeField] private LaunchByIdView view;
        [Inject] private ILobbyNavigator lobbyNavigator;

        /// <summary>
        /// Set from outside through InputFieldSelected, and Update relies on it to decide which way
        /// Tab moves focus.
        /// </summary>
        protected bool inputFieldSelected;

        public void InputFieldSelected(bool selected)
        {
            inputFieldSelected = selected;
        }
        
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                if (inputFieldSelected)
                {
                    submitButton.Select();
                    input.OnDeselect(new BaseEventData(EventSystem.current));
                }
                else
                {
                    submitButton.OnDeselect(new BaseEventData(EventSystem.current));
                    input.Select();
                }
            }

            // Enter submits whichever control has focus, including when the button is selected.
            if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
            {
                view.Submit();
            }
        }

        public override void ClickClose()
        {
            lobbyNavigator.HideWindowOrPanel<LaunchByIdDesktopView>();
        }
    }
}
