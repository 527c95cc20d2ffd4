/*
 * Tracks a single highlighted game object that is set and observed through the interactor, plus
 * the mouse-hover callbacks that highlightable objects implement.
 */
using UiKit.Base;
using System;
using UnityEngine;

namespace UiKit.Highlighting
{
    public interface IHighlightingInteractor : IInteractor
    {
        void ChangeHighlighting(GameObject obj);
        IObservable<GameObject> HighlightingAsObservable();
    }

    public interface IHighlightingObject
    {
        void OnMouseEnter();
        void OnMouseStay();
        void OnMouseExit();
    }
}
