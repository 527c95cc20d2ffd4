/*
 * Write-only text holder: setting Text writes straight into the label.
 */
using System;
using UnityEngine;
using TMPro;

namespace App.View.UI {
	public class TooltipView : MonoBehaviour {
		[SerializeField]
		private TextMeshProUGUI text;

		public String Text {
			set {
				text.text = value;
			}
		}
	}
}
