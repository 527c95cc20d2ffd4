/*
 * Takes the object, position and normal used to change highlighting, and publishes
 * HighlightingObject updates.
 */
using System;
using UiKit.Base;
using UnityEngine;

namespace UiKit.WorldHighlighting {
	public interface IWorldHighlightingInteractor : IInteractor {
		void ChangeHighlighting(GameObject obj, Vector3 position, Vector3 normal);
		IObservable<HighlightingObject> HighlightingAsObservable();
	}
}
