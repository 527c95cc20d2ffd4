/*
 * Renders a text overlay as a TextMeshPro label inside a layout-driven button, with an optional
 * filled bar, border and leader line. SetInfo stores the widget, picks a font entry by family,
 * then applies the font, bar and leg. Update then runs every frame to enforce the bar's aspect
 * ratio and to rescale the corner radii from the laid-out rect size. The overlay form also sets
 * the button's raycast layer from whether actions exist, and the polyline element reuses the
 * widget form for its label.
 */
using System;
using Core.Utils.TourMetaDataDeserializing;
using UiKit.Overlay.FontSize;
using UiKit.Zenject;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UiKit.Rounded;
using Zenject;
using static Core.TourModules.OverlayModule.Overlay;

namespace UiKit.Overlay
{
    public class OverlayTextElement : MonoBehaviour, IOverlayElement, INeedInjectBeforeUse
    {
        [SerializeField] private TextMeshProUGUI text;
        [SerializeField] private HorizontalLayoutGroup buttonLayout;
        [SerializeField] private LayoutElement buttonElement;
        [SerializeField] private Image barImage;
        [SerializeField] private RoundedControl barRounded;
        [SerializeField] private UnityEngine.UI.ProceduralImage.ProceduralImage borderImage;
        [SerializeField] private UniformModifier borderRounded;
        [SerializeField] private FontSize[] fontSize;
        [SerializeField] private LineController lineController;
        [SerializeField] private Billboardmode billboardmode;
        [SerializeField] private PerspectiveText perspective;
        [Inject] private OverlayPresenter overlayPresenter;

        private OverlayTextWidget widget;
        private string[] actions;

        public string Tooltip { get; private set; }

        /// <summary>
        /// The entry is cached on first read and never reset, so a later SetInfo with another font
        /// family keeps the first match.
        /// </summary>
        private FontSize _fontElement;

        private FontSize fontElement
        {
            get
            {
                if (_fontElement == null)
                {
                    // Defaults to the first entry when no key equals the family; an empty array
                    // throws here.
                    _fontElement = fontSize[0];
                    foreach (var item in fontSize)
                    {
                        if (widget.font.family == item.key)
                        {
                            _fontElement = item;
                            break;
                        }
                    }
                }
                return _fontElement;
            }
        }

        public GameObject GameObject => gameObject;

        public Collider Collider => null;

        public void SetInfo(Core.TourModules.OverlayModule.Overlay overlay, string lang)
        {
            SetInfo((OverlayTextWidget)overlay.widget, overlay.tooltip, lang);
            actions = overlay.actions;
            if (overlay.actions == null)
            {
                buttonElement.gameObject.layer = LayerMask.NameToLayer("tourignorecollider");
            }
            else
            {
                buttonElement.gameObject.layer = LayerMask.NameToLayer("tourinteractable");
            }

        }

        public void SetInfo(OverlayTextWidget widget, StringI18n? tooltip, string lang)
        {
            this.widget = widget;
            billboardmode.Billboard = widget.billboardmode;
            // fontElement is first read here, after widget is assigned, because its lookup needs
            // widget.font.
            perspective.SetPerspective(!widget.perspective, fontElement.size);
            if (!widget.perspective)
            {
                // For example, a font size of 0.04 gives 0.01 and 0.02.
                perspective.SetWidth(widget.font.size * 0.25f, widget.font.size * 0.5f);
            }
            text.text = widget.text.GetForLocaleOrDefault(lang);
            transform.position = widget.pos;
            transform.rotation = widget.q;
            SetFont();
            SetBar();
            lineController.SetInfo(widget.leg);
            if (tooltip.HasValue) Tooltip = tooltip.Value.GetForLocaleOrDefault(lang);
            else Tooltip = null;
        }

        private void SetFont()
        {
            var font = widget.font;
            text.font = fontElement.font;
            text.fontSize = fontElement.size.Get(font.size);
            if (font.bold && font.italic)
            {
                text.fontStyle = FontStyles.Bold | FontStyles.Italic;
            }
            else if (font.bold)
            {
                text.fontStyle = FontStyles.Bold;
            }
            else if (font.italic)
            {
                text.fontStyle = FontStyles.Italic;
            }
            else
            {
                text.fontStyle = FontStyles.Normal;
            }
            RectTransform rt = text.GetComponent<RectTransform>();
            if (font.align == Core.TourModules.OverlayModule.Overlay.Font.Aligment.left)
            {
                text.alignment = TextAlignmentOptions.MidlineLeft;
            }
            else if (font.align == Core.TourModules.OverlayModule.Overlay.Font.Aligment.right)
            {
                text.alignment = TextAlignmentOptions.MidlineRight;
            }
            else
            {
                text.alignment = TextAlignmentOptions.Midline;
            }
            rt.anchoredPosition = Vector2.zero;
            text.color = font.color;
            if (font.outline != null)
            {
                text.outlineColor = font.outline.color;
                // Outline width is the outline's share of the font size, capped at 1. Width 0.01
                // on size 0.04 gives 0.25, and any width at or above the size gives 1.
                text.fontMaterial.SetFloat("_OutlineWidth", Mathf.Min(font.outline.width / font.size, 1));
            }
            else
            {
                text.outlineWidth = 0f;
            }
        }

        private void SetBar()
        {
            var info = widget.bar;
            if (info == null)
            {
                barImage.gameObject.SetActive(false);
                borderImage.gameObject.SetActive(false);
                return;
            }
            barImage.gameObject.SetActive(true);
            barImage.color = info.color;
            // Padding is divided by 0.001 and truncated, so 0.0105 gives 10 on every side.
            int padding = (int)(info.padding / 0.001f);
            buttonLayout.padding = new RectOffset(padding, padding, padding, padding);

            // A border counts only when it exists and both its alpha and its width exceed
            // float.Epsilon. Update repeats the same test, so the two must stay in step.
            if (info.border != null && info.border.color.a > float.Epsilon && info.border.width > float.Epsilon)
            {
                borderImage.gameObject.SetActive(true);
                borderImage.color = info.border.color;
                RectTransform rect = borderImage.GetComponent<RectTransform>();
                // The border rect grows outward by the width on every side. A width of 0.005 gives
                // 5 units, and BorderWidth becomes 6.
                Vector2 value = info.border.width /0.001f * Vector2.one;
                rect.offsetMin = -value;
                rect.offsetMax = value;
                var borderWidth = info.border.width / 0.001f;
                borderImage.BorderWidth = borderWidth + 1;
            }
            else
            {
                borderImage.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Reads the rect size produced by layout each frame instead of once in SetInfo, and does
        /// nothing until a widget is set.
        /// </summary>
        private void Update()
        {
            if (widget == null) return;
            if (widget.bar != null && widget.bar.aspect_ratio.HasValue)
            {
                RectTransform rt = buttonElement.gameObject.GetComponent<RectTransform>();
                float width, height;
                bool needSwap;
                // The shorter side goes into width and the longer into height; needSwap records
                // whether the rect itself is taller than it is wide.
                if (rt.rect.width < rt.rect.height)
                {
                    width = rt.rect.width;
                    height = rt.rect.height;
                    needSwap = true;
                }
                else
                {
                    width = rt.rect.height;
                    height = rt.rect.width;
                    needSwap = false;
                }
                // Grows one side so that height is at least aspect_ratio times width. For example,
                // a rect 100 wide and 60 tall gives width 60 and height 100. With ratio 2, 120 is
                // greater than 100, so height becomes 120, and the minimums become 120 wide and 60
                // tall.
                if (width * widget.bar.aspect_ratio.Value > height)
                {
                    height = width * widget.bar.aspect_ratio.Value;
                }
                else
                {
                    width = height / widget.bar.aspect_ratio.Value;
                }
                buttonElement.minWidth = needSwap ? width : height;
                buttonElement.minHeight = needSwap ? height : width;
            }
            if (widget.bar != null)
            {
                RectTransform rt = buttonElement.gameObject.GetComponent<RectTransform>();
                // radius is a percentage of the shorter side, so radius 50 on a 120 by 60 rect
                // gives 30.
                float scaleRadius = widget.bar.radius / 100f * Mathf.Min(rt.rect.height, rt.rect.width);
                if (widget.bar.border != null && widget.bar.border.color.a > float.Epsilon && widget.bar.border.width > float.Epsilon)
                {
                    borderRounded.Radius = scaleRadius;
                    float borderWidth = widget.bar.border.width / 0.001f;
                    // The inner bar radius subtracts the border width so its corners sit inside
                    // the border's corners, and it never goes below zero.
                    barRounded.SetRound(Mathf.Max(scaleRadius - borderWidth, 0f));
                }
                else
                {
                    barRounded.SetRound(scaleRadius);
                }
            }
        }

        public void Click()
        {
            if (actions != null) overlayPresenter.Dispatch(new OverlayIntent.Action(actions, transform.position));
        }

        /// <summary>
        /// A serialized lookup entry that pairs a family key with its font asset and its size
        /// settings.
        /// </summary>
        [Serializable]
        public class FontSize
        {
            public string key;
            public TMP_FontAsset font;
            public FontSizeScriptableObject size;
        }
    }
}
