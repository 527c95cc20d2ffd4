using UnityEngine;

namespace UiKit.Overlay.FontSize
{
    /// <summary>
    /// The text size of a font for a widget's font size in metres: the overlays' canvases count
    /// 1000 units a metre.
    /// </summary>
    public class FontSizeScriptableObject : ScriptableObject
    {
        [SerializeField] private float unitsPerMetre = 1000;

        public float Get(float size) => size * unitsPerMetre;
    }
}
