/*
 * Shows a tooltip view while the pointer is over this object and hides it when the pointer leaves.
 * At Start the text comes from the serialized localization key. Either SetText overload can
 * replace it later; the R overload first passes the key through Localization.
 */
using UnityEngine;
using System;
using Domain.Entities;
using TMPro;
using UnityEngine.EventSystems;

namespace App.View.UI {
	public class Tooltip :   MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
		[SerializeField]
		private TooltipView view;
		[SerializeField]
		private R localization;

		public void OnPointerEnter(PointerEventData eventData) {
			view.gameObject.SetActive(true);
		}

		public void OnPointerExit(PointerEventData eventData) {
			view.gameObject.SetActive(false);
		}
		
		private void Start() {
			SetText(localization);
		}

		public void SetText(String text) {
			view.Text = text;
		}
		
		public void SetText(R localization) {
			view.Text = Localization.Localized(localization);
		}
	}
}
