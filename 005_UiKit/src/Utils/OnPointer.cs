using System;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UiKit.Utils
{
    /// <summary>
    /// Whether the pointer is over this UI object: true when it enters, false when it leaves.
    /// </summary>
    public class OnPointer : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        private readonly Subject<bool> pointer = new Subject<bool>();

        public IObservable<bool> PointerAsObservable => pointer;

        public void OnPointerEnter(PointerEventData eventData) => pointer.OnNext(true);

        public void OnPointerExit(PointerEventData eventData) => pointer.OnNext(false);
    }
}
