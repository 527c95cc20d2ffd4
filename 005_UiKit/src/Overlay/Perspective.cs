using UiKit.Overlay.FontSize;
using UnityEngine;

namespace UiKit.Overlay
{
    /// <summary>
    /// On, the image keeps its size on the screen instead of shrinking with distance, as the
    /// renderer draws it; the flag is kept for it.
    /// </summary>
    public class PerspectiveImage : MonoBehaviour
    {
        public bool Perspective { get; set; }
    }

    /// <summary>
    /// On, the label keeps its size on the screen, as the renderer draws it with the font-size
    /// table and the width limits given; the settings are kept for it.
    /// </summary>
    public class PerspectiveText : MonoBehaviour
    {
        public bool Perspective { get; private set; }
        public FontSizeScriptableObject Sizes { get; private set; }
        public Vector2 Width { get; private set; }

        public void SetPerspective(bool perspective, FontSizeScriptableObject sizes) => (Perspective, Sizes) = (perspective, sizes);

        public void SetWidth(float min, float max) => Width = new Vector2(min, max);
    }
}
