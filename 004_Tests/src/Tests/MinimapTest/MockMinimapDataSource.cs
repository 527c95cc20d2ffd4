/*
 * Mock minimap data source driven from the Inspector. OnValidate copies the serialized marker
 * position, angle and floor into the reactive properties. Textures are looked up by floor ID
 * through a fixed ID list, and the same list, paired with the titles, builds the floor dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using App.Presentation.Minimap;
using UniRx;
using UniRx.Async;
using UnityEngine;

namespace Tests.MinimapTest
{
    public class MockMinimapDataSource : MonoBehaviour, IMinimapDataSource
    {
        public ReactiveProperty<int> Floor { get; } = new ReactiveProperty<int>(0);
        public ReactiveProperty<Vector2> MarkerPosition { get; } = new ReactiveProperty<Vector2>();
        public ReactiveProperty<float> MarkerRotation { get; } = new ReactiveProperty<float>();

        public ReactiveCommand<Vector2> Click { get; } = new ReactiveCommand<Vector2>();

        [SerializeField] private Vector2 markerPos;
        [SerializeField] private float markerAngle;
        [SerializeField] private int floor;

        [SerializeField] private List<Texture2D> smallTextures;
        [SerializeField] private List<Texture2D> largeTextures;

        private readonly List<string> titles = new List<string>
        {
            "Этаж 1",
            "Эташ 2",
            "Эта ш",
            "Иташ 4",
            "Малолирташ 5"
        };

        private readonly List<int> ids = new List<int>()
        {
            1, 2, 3, 4, 5
        };

        public UniTask<Texture2D> GetCurrentFloorTexture(MinimapImageType imageType)
        {
            // This reads the serialized floor field, not Floor.Value, although OnValidate keeps
            // the two equal.
            return GetTexture(floor, imageType);
        }

        public async UniTask<Texture2D> GetTexture(int floorId, MinimapImageType imageType)
        {
            var index = ids.IndexOf(floorId);
            // IndexOf gives -1 for an unknown ID. Any index past the end of either texture list
            // also returns the white texture. For example, ID 3 maps to index 2, so both lists
            // need at least three entries.
            if (index >= largeTextures.Count || index >= smallTextures.Count || index < 0)
            {
                return Texture2D.whiteTexture;
            }

            return imageType == MinimapImageType.LargeImage ? largeTextures[index] : smallTextures[index];
        }

        /// <summary>
        /// Zip pairs IDs and titles by position and stops at the shorter list. The dictionary is
        /// rebuilt on every read, and ToDictionary throws if an ID repeats.
        /// </summary>
        public Dictionary<int, string> Floors => ids.Zip(titles, (i, s) => new KeyValuePair<int, string>(i, s)).ToDictionary(pair => pair.Key, pair => pair.Value);

        private void OnValidate()
        {
            MarkerPosition.Value = markerPos;
            MarkerRotation.Value = markerAngle;
            Floor.Value = floor;
        }
    }
}
