/*
 * Rebuilds the overlay elements only when the state brings another overlay dictionary instance or
 * another language, and on every state sets each element's visibility. Each element is a prefab
 * chosen by widget type, instantiated under this transform and injected, and image elements get a
 * sprite loader backed by the asset accessor. After a rebuild a copy of the id-to-element map goes
 * to the presenter. Hide destroys every element, so the next Show rebuilds from the first state it
 * receives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Gateways;
using Cysharp.Threading.Tasks;
using UiKit.Base;
using UiKit.Zenject;
using UniRx;
using UnityEngine;
using Zenject;
using static Core.TourModules.OverlayModule.Overlay;

namespace UiKit.Overlay
{
    /// <summary>
    /// Places the overlays of the state in the scene, one element of its type each, named after
    /// the overlay's id, and shows or hides them as the state says.
    /// </summary>
    public class OverlayView : BaseView
    {
        [SerializeField] private OverlayImageElement imagePrefab;
        [SerializeField] private OverlayTextElement textPrefab;
        [SerializeField] private OverlayEllipseElement ellipsePrefab;
        [SerializeField] private OverlayPolygonElement polygonPrefab;
        [SerializeField] private OverlayPolylineElement polylinePrefab;

        [Inject] private OverlayPresenter overlayPresenter;
        [Inject] private DiContainer container;
        [Inject] private CacheSupportAssetAccessor assets;

        private readonly CompositeDisposable disposable = new CompositeDisposable();
        private readonly Dictionary<string, IOverlayElement> elements = new Dictionary<string, IOverlayElement>();
        /// <summary>
        /// The state the current elements were built from; null when there are none, which makes
        /// the next non-empty state rebuild.
        /// </summary>
        private OverlayState built;

        public override void Show() => overlayPresenter.State.Subscribe(Render).AddTo(disposable);

        public override void Hide()
        {
            disposable.Clear();
            Build(null);
        }

        public override void ClickClose()
        {
        }

        private void Render(OverlayState state)
        {
            // The dictionaries are compared by reference, so a new dictionary with equal contents
            // still rebuilds, while a change inside the same dictionary instance does not.
            if (state.Overlays != built?.Overlays || state.Lang != built?.Lang) Build(state);
            built = state;
            // An element is visible only when Show is true and either nothing is singled out or
            // its overlay's actions equal HiddenBut. The lookup by id finds a key because elements
            // were built from this same dictionary.
            foreach (var (id, element) in elements)
                element.GameObject.SetActive(state.Show && (state.HiddenBut == null || state.Overlays[id].actions == state.HiddenBut));
        }

        /// <summary>The elements of the overlays anew (none without a state or overlays).</summary>
        private void Build(OverlayState state)
        {
            // Unity destroys these objects at the end of the frame, but the map is cleared at once
            // so nothing refers to them.
            foreach (var element in elements.Values) Destroy(element.GameObject);
            elements.Clear();
            built = null;
            if (state?.Overlays == null) return;
            foreach (var (id, overlay) in state.Overlays)
            {
                var element = Create(overlay.widget);
                element.GameObject.name = id;
                element.SetInfo(overlay, state.Lang);
                elements[id] = element;
            }
            // A copy is sent so that the next Clear in Build does not empty the dictionary the
            // receiver holds.
            overlayPresenter.Dispatch(new OverlayIntent.ChangeOverlayElements(new Dictionary<string, IOverlayElement>(elements)));
        }

        private IOverlayElement Create(Widget widget)
        {
            // Any widget type not matched above falls through to the polyline prefab.
            MonoBehaviour prefab = widget switch
            {
                OverlayImageWidget _ => imagePrefab,
                OverlayTextWidget _ => textPrefab,
                OverlayEllipseWidget _ => ellipsePrefab,
                OverlayPolygonWidget _ => polygonPrefab,
                _ => polylinePrefab
            };
            var copy = Instantiate(prefab, transform);
            // Passing true includes inactive children, so components on disabled objects are
            // injected too.
            foreach (var injectable in copy.GetComponentsInChildren<INeedInjectBeforeUse>(true)) container.Inject(injectable);
            if (copy is OverlayImageElement image) image.GetTextureFunc = GetSprite;
            return (IOverlayElement)copy;
        }

        /// <summary>An image of the tour as a sprite named after its file.</summary>
        private async UniTask<Sprite> GetSprite(Uri uri, bool _)
        {
            var texture = await assets.GetTexture(uri);
            var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            // The sprite takes the URI's last path segment as its name, e.g. a path ending in
            // images/room.png gives room.png.
            sprite.name = uri.Segments.Last();
            return sprite;
        }
    }
}
