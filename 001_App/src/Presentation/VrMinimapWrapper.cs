/*
 * Minimap wrapper that shows the large minimap image, forwards clicks from a raycast input to the
 * current data source, widens the floor selector when there is no minimap texture, and can pin its
 * container to the bottom-left or bottom-right corner.
 */
using App.Presentation.Minimap.Input;
using UniRx;
using UniRx.Async;
using UnityEngine;
using UnityEngine.UI;

namespace App.Presentation
{
    public class VrMinimapWrapper : MinimapWrapper
    {
        [SerializeField]
        private RaycastInput vrInput;

        [SerializeField]
        private GameObject container;

        [SerializeField]
        private LayoutElement floorSelectorElement;

        private System.IDisposable sourceClick;

        private void Start()
        {
            type = Minimap.MinimapImageType.Large;
            
            // Every non-null data source takes the place of the earlier one on vrInput.Click.
            DataSource.Where(x => x != null)
                .Subscribe(source =>
                {
                    sourceClick?.Dispose();
                    sourceClick = vrInput.Click.Subscribe(position =>
                    {
                        Debug.Log($"source.Click {position}");
                        source.Click.Execute(position);
                    });
                });
            // Logs every raycast click, whether or not a data source is set.
            vrInput.Click.Subscribe(position => { Debug.Log($"VrInput.Click {position}"); });
        }

        protected override async UniTask<bool> SyncMinimapTexture()
        {
            var hasTexture = await base.SyncMinimapTexture();
            // The floor selector gets 140 units of preferred width next to a texture and 280
            // without one.
            floorSelectorElement.preferredWidth = hasTexture ? 140 : 280;
            return hasTexture;
        }

        public void BottomRightAlign()
        {
            // Setting the pivot and both anchors to (1, 0) with a zero offset places the container
            // flush in its parent's bottom-right corner.
            var tr = (RectTransform) container.transform;
            tr.pivot = new Vector2(1, 0);
            tr.anchorMin = new Vector2(1, 0);
            tr.anchorMax = new Vector2(1, 0);
            tr.anchoredPosition = Vector2.zero;
        }
        
        public void BottomLeftAlign()
        {
            var tr = (RectTransform) container.transform;
            tr.pivot = Vector2.zero;
            tr.anchorMin = Vector2.zero;
            tr.anchorMax = Vector2.zero;
            tr.anchoredPosition = Vector2.zero;
        }
    }
}
