/*
 * Sizes a layout element to fit a minimap texture and shows that texture in a RawImage. Textures
 * narrower than the minimum width are scaled up with their aspect ratio kept.
 */
using UnityEngine;
using UnityEngine.UI;

namespace App.Presentation.Minimap
{
    [RequireComponent(typeof(LayoutElement))]
    public class MinimapView : MonoBehaviour
    {
        [SerializeField] private RawImage image;

        private LayoutElement layoutElement;
        /// <summary>
        /// The LayoutElement is looked up once and then reused. The RequireComponent attribute
        /// keeps it present on this object.
        /// </summary>
        private LayoutElement LayoutElement =>
            layoutElement = layoutElement != null ? layoutElement : GetComponent<LayoutElement>();

        public Vector2 Size => new Vector2(LayoutElement.preferredWidth, LayoutElement.preferredHeight);

        public void SetTexture(Texture2D tex)
        {
            // A null texture collapses the layout to zero size and clears the image.
            if (tex == null)
            {
                LayoutElement.preferredWidth = 0;
                LayoutElement.preferredHeight = 0;
                image.texture = null;
                return;
            }

            // With minWidth 200 and a 100×50 texture, the scale is 200 / 100 = 2, so the preferred
            // size becomes 200×100. The division is in float because minWidth is a float.
            if (tex.width < LayoutElement.minWidth)
            {
                LayoutElement.preferredWidth = LayoutElement.minWidth;
                var minWidthImageScale = LayoutElement.minWidth / tex.width;
                LayoutElement.preferredHeight = tex.height * minWidthImageScale;
            }
            else
            {
                LayoutElement.preferredWidth = tex.width;
                LayoutElement.preferredHeight = tex.height;
            }

            image.texture = tex;
        }
    }
}
