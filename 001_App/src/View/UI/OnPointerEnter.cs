/*
 * Turns a UI pointer-enter on this object into the parameterless EnterFire event; with no
 * subscribers nothing happens.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;

namespace App.View.UI {
	public class OnPointerEnter : MonoBehaviour,  IPointerEnterHandler {
		public event Action EnterFire;
		
		void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData) {
			EnterFire?.Invoke();
		}
	}
}
