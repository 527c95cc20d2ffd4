// Stand-in for TMPro's text components (TMP_Text, TextMeshProUGUI, TextMeshPro), TMP_FontAsset and
// the style enums: the text and its settings as plain state (nothing is drawn).
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum FontStyles
    {
        Normal = 0,
        Bold = 1,
        Italic = 2
    }

    public enum TextAlignmentOptions
    {
        TopLeft = 257,
        MidlineLeft = 4097,
        Midline = 4098,
        MidlineRight = 4100
    }

    public abstract class TMP_Asset : ScriptableObject
    {
    }

    public class TMP_FontAsset : TMP_Asset
    {
        public Material material;
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        [SerializeField] protected TMP_FontAsset m_fontAsset;
        [SerializeField] protected float m_fontSize = 36f;
        [SerializeField] protected FontStyles m_fontStyle = FontStyles.Normal;
        [SerializeField] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
        [SerializeField] protected float m_outlineWidth;
        [SerializeField] protected Color32 m_outlineColor = new Color32(0, 0, 0, 255);
        [System.NonSerialized] private Material fontMaterialInstance;

        public virtual string text
        {
            get => m_text;
            set
            {
                var v = value ?? "";
                if (m_text == v) return;
                m_text = v;
            }
        }

        public TMP_FontAsset font
        {
            get => m_fontAsset;
            set
            {
                m_fontAsset = value;
                fontMaterialInstance = null;
            }
        }

        public virtual Material fontSharedMaterial
        {
            get => m_fontAsset != null && m_fontAsset.material != null ? m_fontAsset.material : defaultMaterial;
            set => m_Material = value;
        }

        /// <summary>This text's own copy of the font material, made when first read, as in TMP.</summary>
        public virtual Material fontMaterial
        {
            get => fontMaterialInstance ?? (fontMaterialInstance = new Material(fontSharedMaterial));
            set => fontMaterialInstance = value;
        }

        public float fontSize
        {
            get => m_fontSize;
            set => m_fontSize = value;
        }

        public FontStyles fontStyle
        {
            get => m_fontStyle;
            set => m_fontStyle = value;
        }

        public TextAlignmentOptions alignment
        {
            get => m_textAlignment;
            set => m_textAlignment = value;
        }

        /// <summary>Outline width in the font material's units (0..1), kept in the material as TMP does.</summary>
        public float outlineWidth
        {
            get => m_outlineWidth;
            set
            {
                m_outlineWidth = value;
                fontMaterial.SetFloat("_OutlineWidth", value);
            }
        }

        public Color32 outlineColor
        {
            get => m_outlineColor;
            set
            {
                m_outlineColor = value;
                fontMaterial.SetColor("_OutlineColor", value);
            }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    /// <summary>TMP's text in world space (a MeshRenderer in TMP; here the same state holder).</summary>
    public class TextMeshPro : TMP_Text
    {
    }
}
