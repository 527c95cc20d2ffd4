/*
 * Stacks SortableComponent items vertically, with the newest at the bottom. Each Add or Remove
 * recomputes every item's target position, and the items then move there in their own Update.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UiKit.Toast
{
    public class VerticalSorter : MonoBehaviour
    {
        private const int ItemsListCapacity = 32;
        
        [SerializeField]
        [Tooltip("Расстояние между элементами")]
        private float Spacing;
        [SerializeField]
        private float itemHeight;

        private readonly List<SortableComponent> items = new(ItemsListCapacity);

        public void Add(SortableComponent view)
        {
            items.Add(view);
            // The new item snaps to zero, which is also its target as the last entry, so only the
            // older items move.
            view.SetAnchoredPosition(Vector2.zero);
            Refresh();
        }

        public void Remove(SortableComponent view)
        {
            items.Remove(view);
            Refresh();
        }

        public void Refresh()
        {
            for (var i = 0; i < items.Count; i++)
            {
                // The last item gets index 0. With itemHeight 50, Spacing 10 and three items, the
                // targets are y 120, 60 and 0.
                var translatedIndex = items.Count - 1 - i;

                items[i].SetTargetAnchoredPosition(Vector2.up * (translatedIndex * (itemHeight + Spacing)));
            }
        }
    }
}
