/*
 * Provides only a setter, which writes straight to its TextMeshProUGUI label, so the text cannot
 * be read back through this property.
 */
using TMPro;
using UnityEngine;

namespace UiKit.Utils
{
    public class TooltipView : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI text;

        public string Text
        {
            set
            {
                text.text = value;
            }
        }
    }
}
