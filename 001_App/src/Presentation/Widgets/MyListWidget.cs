/*
 * Grid list that instantiates one item widget per ItemData and merges their clicks into one
 * stream, which it exposes as OnItemClicked. Each call to ProvideItems first clears the previous
 * widgets and their subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UniRx.Async;
using UnityEngine;

namespace App.Presentation.Widgets {
    public class MyListWidget : MonoBehaviour {
        public struct ItemData {
            public string title;
            public UniTask<Texture2D> preview;
            public int key;
        }

        [SerializeField] public MyListItemWidget itemPrefab;
        public RectTransform grid;

        [SerializeField] private RectTransform Content;

        private readonly List<MyListItemWidget> widgets = new List<MyListItemWidget>();
        /// <summary>
        /// Clicks are relayed through this command, so subscribers to OnItemClicked keep their
        /// subscription when the items are replaced.
        /// </summary>
        private readonly ReactiveCommand<ItemData> _click = new ReactiveCommand<ItemData>();

        public IDisposable Subscription;

        public IObservable<ItemData> OnItemClicked => _click;

        [ContextMenu("ResetScroll")]
        private void ResetScroll() {
            // Keeps the horizontal position and returns the content to the top.
            Content.anchoredPosition = new Vector3(Content.anchoredPosition.x, 0);
        }

        public void ProvideItems(ItemData[] data) {
            Clear();
            Debug.Log($"Providing {data.Length} {gameObject.name}");
            foreach (var item in data) {
                var widget = Instantiate(itemPrefab, grid.transform);
                widget.SetItemData(item);
                widgets.Add(widget);
            }

            // Each click maps to that widget's ItemData as it stands at click time.
            var clicks = widgets.Select(widget => widget.ObserveClick().Select(unit => widget.ItemData)).Merge();

            Subscription = clicks.Subscribe(i => _click.Execute(i));

            grid.gameObject.SetActive(true);
        }

        public void Clear() {
            // The merged click subscription is disposed before the widgets it listens to are
            // destroyed.
            Subscription?.Dispose();
            
            if (widgets == null) return;
            foreach (var widget in widgets)
                Destroy(widget.gameObject);

            widgets.Clear();

            ResetScroll();
        }
    }
}
