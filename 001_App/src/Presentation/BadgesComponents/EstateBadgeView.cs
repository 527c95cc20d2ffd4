/*
 * Shows an estate badge's title, subtitle and preview image. A static binder fills and clears the
 * title and preview from a payload.
 */
using Domain.Entities;
using TMPro;
using UniRx.Async;
using UnityEngine;
using UnityEngine.UI;

namespace App.Presentation.BadgesComponents
{
    public class EstateBadgeView : BadgeView
    {
        [SerializeField] private TextMeshProUGUI title;
        [SerializeField] private TextMeshProUGUI subTitle;
        [SerializeField] private Image preview;

        public string Title
        {
            get => title.text;
            set => title.text = value;
        }

        public string SubTitle
        {
            get => subTitle.text;
            set => subTitle.text = value;
        }

        /// <summary>
        /// The setter writes overrideSprite, so assigning null shows the Image's own sprite again.
        /// The write is skipped when no Image is assigned.
        /// </summary>
        public Sprite Preview
        {
            get => preview.overrideSprite;
            set
            {
                if (preview != null)
                {
                    preview.overrideSprite = value;
                }
            }
        }
    }
    
    public static class EstateBadgesBinder
    {
        /// <summary>
        /// Bind reads only Title and Preview from this payload.
        /// </summary>
        public struct EstateBadgeBindPayload
        {
            public string Title;
            public Sprite Preview;
            public Estate Model;
        }
        
        public static void Bind(EstateBadgeView badge, EstateBadgeBindPayload data)
        {
            badge.Title = data.Title;
            badge.Preview = data.Preview;
        }

        /// <summary>
        /// Unbind resets the title and preview so a reused badge shows no leftover text or image.
        /// </summary>
        public static void Unbind(EstateBadgeView badge)
        {
            badge.Title = string.Empty;
            badge.Preview = null;
        }
    }
}
