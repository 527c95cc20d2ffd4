/*
 * Shows a tour badge's title and preview image. Assigning a null preview shows the serialized
 * default sprite instead, so the image is never left without an override.
 */
using Domain.Entities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace App.Presentation.BadgesComponents
{
    public class TourBadgeView : BadgeView
    {
        [SerializeField] private TextMeshProUGUI title;
        [SerializeField] private Image preview;
        [SerializeField] private Sprite defaultSprite;

        public string Title
        {
            get => title.text;
            set => title.text = value;
        }

        public Sprite Preview
        {
            get => preview.overrideSprite;
            set => preview.overrideSprite = value != null ? value : defaultSprite;
        }
    }
}
