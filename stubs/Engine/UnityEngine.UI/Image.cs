// Stand-in for UnityEngine.UI.Image, RawImage and Text: graphics that show a sprite, a texture or a string.
using UnityEngine.Sprites;

namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Type m_Type = Type.Simple;
        [SerializeField] private bool m_FillCenter = true;
        [SerializeField] private float m_FillAmount = 1f;
        [SerializeField] private bool m_FillClockwise = true;
        [SerializeField] private float m_PixelsPerUnitMultiplier = 1f;
        private Sprite overrideSpriteValue;

        public Sprite sprite
        {
            get => m_Sprite;
            set
            {
                if (m_Sprite == value) return;
                m_Sprite = value;
            }
        }

        /// <summary>The sprite shown instead of sprite while set; reads as sprite when unset.</summary>
        public Sprite overrideSprite
        {
            get => overrideSpriteValue != null ? overrideSpriteValue : m_Sprite;
            set
            {
                if (overrideSpriteValue == value) return;
                overrideSpriteValue = value;
            }
        }

        public Type type
        {
            get => m_Type;
            set => m_Type = value;
        }

        public bool fillCenter
        {
            get => m_FillCenter;
            set => m_FillCenter = value;
        }

        /// <summary>How much is shown of a Filled image, clamped to [0, 1].</summary>
        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = Mathf.Clamp01(value);
        }

        public bool fillClockwise
        {
            get => m_FillClockwise;
            set => m_FillClockwise = value;
        }

        public bool hasBorder => overrideSprite != null && overrideSprite.border.sqrMagnitude > 0f;

        /// <summary>Sprite pixels per UI unit: the sprite's pixelsPerUnit over the canvas' reference of 100.</summary>
        public float pixelsPerUnit
        {
            get
            {
                var spritePixelsPerUnit = overrideSprite != null ? overrideSprite.pixelsPerUnit : 100f;
                return spritePixelsPerUnit / 100f * m_PixelsPerUnitMultiplier;
            }
        }

        /// <summary>A quad over the rect with the sprite's outer UVs (the other image types are drawn as simple here).</summary>
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            if (overrideSprite == null)
            {
                base.OnPopulateMesh(vh);
                return;
            }
            var r = GetPixelAdjustedRect();
            var uv = DataUtility.GetOuterUV(overrideSprite);
            Color32 c = color;
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(uv.x, uv.y));
            vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(uv.x, uv.w));
            vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(uv.z, uv.w));
            vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(uv.z, uv.y));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;

        public Texture texture
        {
            get => m_Texture;
            set
            {
                if (m_Texture == value) return;
                m_Texture = value;
            }
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = "";

        public virtual string text
        {
            get => m_Text;
            set
            {
                var v = value ?? "";
                if (m_Text == v) return;
                m_Text = v;
            }
        }
    }
}
