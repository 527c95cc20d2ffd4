using UnityEngine;

namespace UiKit.Overlay.Ellipse
{
    /// <summary>
    /// The outline of an ellipse overlay, a closed line of points around the local origin in the
    /// XY plane.
    /// </summary>
    public class EllipseLine : MonoBehaviour
    {
        private const int Segments = 48;

        [SerializeField] private LineController line;

        /// <summary>Draws the outline and gives its points, which the fill uses too.</summary>
        public Vector3[] UpdateEllipse(Vector2 radiuses, float borderWidth, Color borderColor)
        {
            var points = new Vector3[Segments];
            for (var i = 0; i < Segments; i++)
            {
                var angle = 2 * Mathf.PI * i / Segments;
                points[i] = new Vector3(radiuses.x * Mathf.Cos(angle), radiuses.y * Mathf.Sin(angle), 0);
            }
            line.SetInfo(points, true, borderColor, borderWidth);
            return points;
        }
    }
}
