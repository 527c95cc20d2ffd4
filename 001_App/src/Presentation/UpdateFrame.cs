/*
 * Content of the update modal: shows the message, turns update and skip button clicks into the
 * IntentToDownload and IntentToSkip commands, and hides the skip button for a critical update.
 */
using System;
using Domain.Entities;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace App.Presentation
{
    public class UpdateFrame : ModalComponent.ModalContent
    {
        [SerializeField]
        private TextMeshProUGUI message;
        public string Message
        {
            set => message.text = value;
        }

        [SerializeField]
        private Button updateButton;
        public ReactiveCommand IntentToDownload = new ReactiveCommand();

        [SerializeField]
        private Button skipButton;
        public ReactiveCommand IntentToSkip = new ReactiveCommand();

        private bool isCritical;
        /// <summary>
        /// Setting true hides the skip button; the value is kept so OnEnable can apply it again.
        /// </summary>
        public bool IsCritical
        {
            private get => isCritical;
            set
            {
                skipButton.gameObject.SetActive(!value);
                isCritical = value;
            }
        }

        private void Start()
        {
            // Sets the title on the inherited modal and subscribes each button to its command
            // once.
            modal.SetTitle(Localization.Localized(R.update_window));
            updateButton.OnClickAsObservable().Subscribe(unit =>
            {
                IntentToDownload.Execute();
            });
            skipButton.OnClickAsObservable().Subscribe(unit =>
            {
                IntentToSkip.Execute();
            });
        }

        private void OnEnable()
        {
            skipButton.gameObject.SetActive(!IsCritical);
        }
    }
}
