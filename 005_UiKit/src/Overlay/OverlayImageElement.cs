/*
 * Shows an image overlay as a UI button. SetInfo places it, sets the billboard and perspective
 * flags, loads the sprite either from the widget URI through GetTextureFunc or from a serialized
 * preset, then sizes the button to the sprite's aspect. A loaded hover sprite enables both button
 * holders; otherwise both stay disabled. GetTextureFunc must be assigned before SetInfo for the
 * URI path to run.
 */
using System;
using Core.Utils.TourMetaDataDeserializing;
using Cysharp.Threading.Tasks;
using UiKit.Utils;
using UiKit.Zenject;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace UiKit.Overlay
{
    public class OverlayImageElement : MonoBehaviour, IOverlayElement, INeedInjectBeforeUse
    {
        [SerializeField] private Billboardmode billboardmode;
        [SerializeField] private PerspectiveImage perspective;
        [SerializeField] private RectTransform button;
        [SerializeField] private Image image;
        [SerializeField] private Image imageHover;
        [SerializeField] private ImagePreset[] imagePreset;
        [SerializeField] private ButtonHolderActive buttonHolderActive;
        [SerializeField] private ButtonHolderDisable buttonHolderDisable;
        [Inject] private OverlayPresenter overlayPresenter;

        private Core.TourModules.OverlayModule.Overlay.OverlayImageWidget widget;
        private string[] actions;

        public string Tooltip { get; private set; }

        public void Click()
        {
            if (actions != null) overlayPresenter.Dispatch(new OverlayIntent.Action(actions, transform.position));
        }

        public GameObject GameObject => gameObject;

        public Collider Collider => null;

        public Func<Uri, bool, UniTask<Sprite>> GetTextureFunc { get; set; }

        /// <summary>
        /// Because this is async void, the caller cannot await it, and the hover sprite, holders
        /// and button size are set only once the textures arrive. Exceptions from the loads do not
        /// reach the caller.
        /// </summary>
        public async void SetInfo(Core.TourModules.OverlayModule.Overlay overlay, string lang)
        {
            widget = (Core.TourModules.OverlayModule.Overlay.OverlayImageWidget)overlay.widget;
            actions = overlay.actions;
            // The layer decides whether raycasts treat the button as interactable; with no actions
            // it goes to the ignore layer.
            if (overlay.actions == null)
            {
                button.gameObject.layer = LayerMask.NameToLayer("tourignorecollider");
            }
            else
            {
                button.gameObject.layer = LayerMask.NameToLayer("tourinteractable");
            }
            transform.position = widget.pos;
            transform.rotation = widget.q;
            billboardmode.Billboard = widget.billboardmode;
            perspective.Perspective = !widget.perspective;
            if (overlay.tooltip.HasValue) Tooltip = overlay.tooltip.Value.GetForLocaleOrDefault(lang);
            buttonHolderActive.enabled = false;
            buttonHolderDisable.enabled = false;
            // A URI takes precedence over a preset even when both are present, but if no texture
            // function is set the preset path is used.
            if (widget.uri != null && GetTextureFunc != null)
            {
                image.sprite = await GetTextureFunc(widget.uri, false);
                if (widget.url_hover != null)
                {
                    imageHover.sprite = await GetTextureFunc(widget.url_hover, false);
                    buttonHolderActive.enabled = true;
                    buttonHolderDisable.enabled = true;
                }
            }
            else if (widget.preset != null)
            {
                image.sprite = GetPreset(widget.preset.Value);
            }
            else
            {
                image.gameObject.SetActive(false);
                return;
            }
            // widget.size is divided by 0.001 to get the longest side, so a size of 0.2 gives 200.
            button.sizeDelta = GetSize(image.sprite.rect.width, image.sprite.rect.height, widget.size / 0.001f);
        }

        /// <summary>
        /// Fits the sprite into a square of side max while keeping its aspect, so the longer side
        /// becomes max. For 400 by 200 with max 200 the result is 200 by 100; equal sides give max
        /// by max.
        /// </summary>
        private Vector2 GetSize(float width, float height, float max)
        {
            if (width > height) return new Vector2(max, height * max / width);
            return new Vector2(width * max / height, max);
        }

        /// <summary>
        /// Returns the first preset whose id matches, falls back to the first entry when none
        /// matches, and returns null when the array is empty.
        /// </summary>
        private Sprite GetPreset(int id)
        {
            if (imagePreset == null || imagePreset.Length == 0) return null;
            foreach (var item in imagePreset)
            {
                if (item.id == id) return item.image;
            }
            return imagePreset[0].image;
        }
    }

    [Serializable]
    public class ImagePreset
    {
        public int id;
        public Sprite image;
    }
}
