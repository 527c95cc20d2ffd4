/*
 * Keeps one RectTransform active at a time. Replace deactivates the current one, then activates
 * and records the new one. Clear deactivates it and leaves none current.
 */
using System;
using UnityEngine;

namespace App.Presentation
{
    public class AppContainer : MonoBehaviour, IContainer<RectTransform>
    {
        private RectTransform previous;
        private RectTransform current;
        /// <summary>
        /// rect must not be null. Replacing with the rect that is already current deactivates it
        /// and then reactivates it, so it stays shown.
        /// </summary>
        public void Replace(RectTransform rect)
        {
            previous = current;
            previous?.gameObject.SetActive(false);

            rect.gameObject.SetActive(true);
            current = rect;
        }

        public void Add(RectTransform co)
        {
            throw new NotSupportedException();
        }

        public void Remove(RectTransform co)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            previous = current;
            previous?.gameObject.SetActive(false);
            current = null;
        }
    }
}
