/*
 * Draws a LineRenderer from a polyline widget, a text leg or raw points, and hides its own object
 * whenever fewer than two points are given.
 */
using UnityEngine;
using static Core.TourModules.OverlayModule.Overlay;

namespace UiKit.Overlay
{
    public class LineController : MonoBehaviour
    {
        [SerializeField] private LineRenderer line;

        public void SetInfo(OverlayPolylineWidget widget)
        {
            if (widget == null || widget.coords == null || widget.coords.Length < 2)
            {
                gameObject.SetActive(false);
                return;
            }

            gameObject.SetActive(true);
            SetInfo(widget.coords, false, widget.color, widget.width);
        }

        public void SetInfo(OverlayTextWidget.Leg leg)
        {
            if (leg == null)
            {
                gameObject.SetActive(false);
                return;
            }
            gameObject.SetActive(true);
            // A leg always starts at the zero vector and ends at leg.end, so it has exactly two
            // points and is drawn open.
            Vector3[] coords = { Vector3.zero, leg.end };
            SetInfo(coords, false, leg.color, leg.width);
        }

        public void SetInfo(Vector3[] coords, bool loop, Color color, float width)
        {
            // Two positions are the least that form a segment, so null or shorter input hides the
            // object instead.
            if (coords == null || coords.Length < 2)
            {
                gameObject.SetActive(false);
                return;
            }
            gameObject.SetActive(true);
            line.positionCount = coords.Length;
            line.SetPositions(coords);
            // When loop is true the last point is joined back to the first; the polygon element
            // passes true for its border.
            line.loop = loop;
            line.material.color = color;
            line.widthMultiplier = width;
        }
    }
}
