/*
 * Shows a boolean as one of two sprites and, when a text component is assigned, as one of two
 * localized labels. Each side has its own caps flag, which applies only to that side's label.
 */
using Domain.Entities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UiKit.Utils
{
    public class TemplateToggle : MonoBehaviour
    {
        [SerializeField]
        private Image image;
        [SerializeField]
        private Sprite trueImage;
        [SerializeField]
        private Sprite falseImage;
        [SerializeField]
        private TextMeshProUGUI text;
        [SerializeField]
        private R trueLocalization;
        [SerializeField]
        private bool trueCaps;
        [SerializeField]
        private R falseLocalization;
        [SerializeField]
        private bool falseCaps;

        public void SetValue(bool value)
        {
            image.sprite = value ? trueImage : falseImage;

            // Without a text reference only the sprite changes, so the toggle can be image-only.
            if (text != null)
            {
                var label = value ? Localization.Localized(trueLocalization) : Localization.Localized(falseLocalization);

                // && binds tighter than ||, so this reads as (value and trueCaps) or (not value
                // and falseCaps).
                if (value && trueCaps || !value && falseCaps)
                {
                    label = label.ToUpper();
                }

                text.text = label;
            }
        }
    }
}
