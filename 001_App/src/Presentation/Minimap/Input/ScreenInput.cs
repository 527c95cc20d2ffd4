/*
 * Converts clicks on a minimap drawn in screen space into positions divided by the image size and
 * offset by its pivot. The result goes to subscribers of Click.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace App.Presentation.Minimap.Input
{
    public class ScreenInput : MonoBehaviour, IMinimapInput
    {
        [SerializeField] [Tooltip("Триггер на миникарте")]
        private ObservablePointerClickTrigger trigger;

        [SerializeField] private RectTransform minimapImageTransform;

        [SerializeField] [Tooltip("Камера, которая отрисовывает канвас, на котором висит миникарта и SpaceInput")]
        private Camera screenCamera;

        /// <summary>
        /// Each read of this property builds a new observable chain on the trigger.
        /// </summary>
        public IObservable<Vector2> Click =>
            trigger.OnPointerClickAsObservable().Select(data => GetLocalNormalPosition2(data.position, minimapImageTransform));

        /// <summary>
        /// Maps the screen point into the rect's local space through the camera. A click on the
        /// pivot then returns the pivot value, and each rect width away shifts the result by 1.
        /// </summary>
        private static Vector2 GetLocalNormalPosition(Vector2 screenPosition, RectTransform rect, Camera eventCam)
        {
            var sizeDelta = rect.sizeDelta;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, screenPosition, eventCam, out var local);
            return local / sizeDelta + rect.pivot;
        }

        /// <summary>
        /// The x axis treats the image's right edge as the screen's right edge, and raw screen y is
        /// used as is. With a screen width of 1920 and sizeDelta (300, 200), a click at x = 1770
        /// gives 150 / 300 = 0.5, plus the pivot x.
        /// </summary>
        private static Vector2 GetLocalNormalPosition2(Vector2 p, RectTransform rect)
        {
            var sizeDelta = rect.sizeDelta;
            var width = Screen.width;
            var x = p.x - (width - sizeDelta.x);
            var y = p.y;
            return new Vector2(x, y) / sizeDelta + rect.pivot;
        }
    }
}
