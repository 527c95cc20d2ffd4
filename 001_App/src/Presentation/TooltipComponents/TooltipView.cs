/*
 * Write-only wrapper that sets the TextMeshPro text shown by a tooltip.
 */
using TMPro;
using UnityEngine;

namespace App.Presentation.TooltipComponents {
    public class TooltipView : MonoBehaviour {
        [SerializeField] private TextMeshProUGUI text;

        public string Text {
            set => text.text = value;
        }
    }
}
