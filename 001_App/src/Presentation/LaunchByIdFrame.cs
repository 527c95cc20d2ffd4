/*
 * Modal content where the user enters a tour number or a tour link. Tab moves focus between the
 * input field and the submit button, and Enter or the button submits. Submit turns the text into
 * an id with TourIdRegexExtractor. If that fails, an error is shown; if it works, LaunchIntent
 * fires with the id and then Close fires. The extractor tries a tour link on the configured app
 * domain first and then falls back to the first run of digits.
 */
using System;
using UnityEngine;
using UISelector = App.Presentation.IContainer<UnityEngine.RectTransform>;
using UniRx;
using TMPro;
using EventSystems = UnityEngine.EventSystems;
using Entities = Domain.Entities;
using Domain.Entities;
using UnityEngine.UI;

namespace App.Presentation
{
    public class LaunchByIdFrame : ModalComponent.ModalContent
    {
        [SerializeField] private Button submitButton;
        [SerializeField] private TMP_InputField input;

        [Zenject.Inject] private UltimateUiController ultimateUiController;
        [Zenject.Inject] private MonitorSpaceRouter monitorSpaceRouter;


        public ReactiveCommand<int> LaunchIntent = new ReactiveCommand<int>();
        public ReactiveCommand Close = new ReactiveCommand();

        [SerializeField] private TextMeshProUGUI errorMessage;

        private void Awake()
        {
            // The modal frame's own close is forwarded, so subscribers only need to watch Close.
            modal.Close.Subscribe(_ => { Close.Execute(); });
            modal.SetTitle(Localization.Localized(R.Title_Entrance_By_100));
            submitButton.OnClickAsObservable().Subscribe(_ => Submit());
        }

        bool inputFieldSelected = false;
        /// <summary>
        /// Update reads this flag to decide where Tab sends focus. It changes only when this method
        /// is called.
        /// </summary>
        public void InputFieldSelected(bool selected)
        {
            inputFieldSelected = selected;
        }
        
        void Update()
        {

            if (Input.GetKeyDown(KeyCode.Tab))
            {
                // Focus moves to the other control, and the one it leaves is explicitly
                // deselected.
                if (inputFieldSelected)
                {
                    // select submit input
                    submitButton.Select();
                    input.OnDeselect(new EventSystems.BaseEventData(EventSystems.EventSystem.current));
                }
                else
                {
                    submitButton.OnDeselect(new EventSystems.BaseEventData(EventSystems.EventSystem.current));
                    input.Select();
                }
            }

            // Enter submits whichever control has focus.
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                Submit();
            }
        }

        IObservable<bool> inputFieldSelectObservable;
        IObservable<bool> enterDownObservable;

        private void Submit()
        {
            var tourId = TourIdRegexExtractor.Execute(input.text);
            if (!tourId.HasValue)
            {
                errorMessage.text = Localization.Localized(R.Empty_Input_TourId);
                errorMessage.gameObject.SetActive(true);
            }
            else
            {
                // LaunchIntent fires before Close, so listeners get the id before the frame
                // closes.
                LaunchIntent.Execute(tourId.Value);
                Close.Execute();
            }
        }

        /// <summary>
        /// The error is hidden each time the frame is shown, so an old error doesn't carry over.
        /// </summary>
        private void OnEnable()
        {
            errorMessage.gameObject.SetActive(false);
        }
    }

    public static class TourIdRegexExtractor
    {
        /// <summary>
        /// The link is tried first so the number comes from the /tour/ path and not from an earlier
        /// digit run. For example, with a port in the host, "host:8080/tour/42" gives 42, while the
        /// fallback alone would give 8080. Text with no link, such as "tour 17 and 5", gives 17.
        /// </summary>
        public static int? Execute(string input)
        {
            var tourId = ParseTourLink(input);

            if (tourId.HasValue)
                return tourId.Value;

            return ParseFirstNumber(input);
        }

        static int? ParseTourLink(string input)
        {
            // A tour link on the app's own domain.
            var host = System.Text.RegularExpressions.Regex.Escape(new Uri(Configuration.Value<string>(Cfg.AppDomain)).Authority);
            var output = System.Text.RegularExpressions.Regex.Match(input, @"\s*https?:\/\/" + host + @"\/tour\/(\d+)\s*");

            if (output.Groups.Count < 2) return null;

            // Digit runs too large for int, such as 9999999999, fail TryParse and give null, which
            // makes Execute fall back to the first number.
            switch (System.Int32.TryParse(output.Groups[1].Value, out var result))
            {
                case true:
                    return result;
                default:
                    return null;
            }
        }

        static int? ParseFirstNumber(string input)
        {
            var output = System.Text.RegularExpressions.Regex.Match(input, @"\d+");

            // With no digit in the input, the match value is empty and there is no id.
            if (string.IsNullOrEmpty(output.Value))
                return null;

            switch (System.Int32.TryParse(output.Value, out var result))
            {
                case true:
                    return result;
                default:
                    return null;
            }
        }
    }
}
