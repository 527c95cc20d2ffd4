/*
 * Fills one popup button from a button description and opens its stored URI on click. A link
 * button uses its localized label, or the URL host when there is none, and its own colour. A tour
 * button builds a tour URL on the configured app domain, is grey and shows the domain as its
 * label.
 */
using System;
using Core.TourModules.ActionModule;
using Domain.Entities;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace UiKit.Action.Popup
{
    public class PopupButton : MonoBehaviour
    {
        [SerializeField] private Image button;
        [SerializeField] private TextMeshProUGUI text;

        private Uri uri;

        public void SetInfo(IButtonActionPopup info, Color textColor)
        {
            text.color = textColor;
            // Other button types match no case, so only the text colour changes and the previous
            // label and URI stay.
            switch (info)
            {
                case ButtonActionPopup popup:
                    SetInfo(popup);
                    break;
                case ButtonActionPopupTour popupTour:
                    SetInfo(popupTour);
                    break;
            }
        }

        private void SetInfo(ButtonActionPopup info)
        {
            string lang = Configuration.Value<string>(Cfg.Lang);
            // Falls back to the link's host when there is no label or no language, so the button
            // is never left unlabeled.
            text.text = info.text.HasValue && !string.IsNullOrEmpty(lang)
                ? info.text.Value.GetForLocaleOrDefault(lang)
                : info.url.Host;
            uri = info.url;
            button.color = info.color;
        }

        private void SetInfo(ButtonActionPopupTour info)
        {
            string host = Configuration.Value<string>(Cfg.AppDomain);
            var baseUri = new Uri(host, UriKind.Absolute);
            // The leading slash makes the path absolute, so any path in the configured domain is
            // replaced and only its scheme and authority are kept.
            uri = new Uri(baseUri, $"/tour/{info.tourId}");
            button.color = Color.gray;

            text.text = host;
        }

        public void Click()
        {
            Application.OpenURL(uri.AbsoluteUri);
        }
    }
}
