/*
 * Builds one toggle per floor, in ascending floor number, each labelled with the floor's title,
 * and keeps only the remembered floor's toggle switched on. The Floor setter changes toggles
 * silently, so DidSelect emits only when a user clicks. SetFloors can run again: it destroys the
 * old toggles and applies the remembered floor to the new set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace App.Presentation.Minimap
{
    /// <summary>
    /// A toggle titled with each floor of the tour, the current floor's on; picking one tells
    /// DidSelect.
    /// </summary>
    public class FloorSelector : MonoBehaviour
    {
        private readonly Subject<int> didSelect = new Subject<int>();
        private readonly Dictionary<int, Toggle> toggles = new Dictionary<int, Toggle>();
        private int floor;

        public IObservable<int> DidSelect => didSelect;

        public int Floor
        {
            set
            {
                floor = value;
                // SetIsOnWithoutNotify keeps these updates from firing the listeners, which would
                // call this setter again and emit on DidSelect.
                foreach (var toggle in toggles) toggle.Value.SetIsOnWithoutNotify(toggle.Key == value);
            }
        }

        public void SetFloors(Dictionary<int, string> floors)
        {
            foreach (var toggle in toggles.Values) Destroy(toggle.gameObject);
            toggles.Clear();
            foreach (var pair in floors.OrderBy(f => f.Key))
            {
                var go = new GameObject($"Floor {pair.Key}", typeof(RectTransform));
                go.transform.SetParent(transform, false);
                go.layer = gameObject.layer;
                go.AddComponent<TextMeshProUGUI>().text = pair.Value;
                toggles[pair.Key] = go.AddComponent<Toggle>();
                // The toggle's new value is ignored: switching a toggle off also selects its
                // floor, and the setter turns it back on.
                toggles[pair.Key].onValueChanged.AddListener(_ =>
                {
                    Floor = pair.Key;
                    didSelect.OnNext(pair.Key);
                });
            }
            // If the remembered floor is not among the new keys, every toggle ends up off.
            Floor = floor;
        }
    }
}
