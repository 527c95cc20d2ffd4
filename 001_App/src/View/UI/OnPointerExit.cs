/*
 * Relays pointer-exit on this object as ExitFire. The explicit interface implementation keeps the
 * handler off the public surface.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;

namespace App.View.UI {
	public class OnPointerExit :  MonoBehaviour, IPointerExitHandler {
		public event Action ExitFire;

		void IPointerExitHandler.OnPointerExit(PointerEventData eventData) {
			ExitFire?.Invoke();
		}
	}
}
