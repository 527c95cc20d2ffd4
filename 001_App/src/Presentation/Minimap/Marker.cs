using UnityEngine;

namespace App.Presentation.Minimap
{
    /// <summary>
    /// The spectator on the map image: Position is a fraction of the image across and up (the
    /// marker is anchored at its lower left corner), Rotation the yaw in degrees.
    /// </summary>
    public class Marker : MonoBehaviour
    {
        private Vector2 basis;
        private Vector2 position;

        private RectTransform Rect => (RectTransform)transform;

        public Vector2 Position
        {
            set
            {
                position = value;
                Rect.anchoredPosition = Vector2.Scale(value, basis);
            }
        }

        public float Rotation
        {
            set => Rect.localEulerAngles = new Vector3(0, 0, -value);
        }

        /// <summary>The size of the image the position is a fraction of.</summary>
        public void SetBasis(Vector2 size)
        {
            basis = size;
            Position = position;
        }
    }
}
