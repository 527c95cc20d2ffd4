// Stand-in for UnityEngine.LayerMask: a bit mask of layers, and the layer names of this project's settings.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        /// <summary>
        /// The layer table: Unity's built-in layers plus the user layers this project's code names
        /// ("tourignorecollider", "tourinteractable"). A scene set up in code may add more with DefineLayer.
        /// </summary>
        private static readonly Dictionary<int, string> layers = new Dictionary<int, string>
        {
            [0] = "Default",
            [1] = "TransparentFX",
            [2] = "Ignore Raycast",
            [4] = "Water",
            [5] = "UI",
            [8] = "tourignorecollider",
            [9] = "tourinteractable"
        };

        private int m_Mask;

        public int value
        {
            get => m_Mask;
            set => m_Mask = value;
        }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;

        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        /// <summary>The index of a named layer, or -1 when no layer has that name.</summary>
        public static int NameToLayer(string layerName)
        {
            foreach (var pair in layers)
            {
                if (pair.Value == layerName) return pair.Key;
            }
            return -1;
        }

        public static string LayerToName(int layer) => layers.TryGetValue(layer, out var name) ? name : "";

        public static int GetMask(params string[] layerNames)
        {
            var mask = 0;
            foreach (var n in layerNames)
            {
                var layer = NameToLayer(n);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }

        /// <summary>Stand-in only: names a user layer (8..31), as the project's Tags and Layers settings would.</summary>
        public static void DefineLayer(int layer, string layerName)
        {
            if (layer < 8 || layer > 31) throw new ArgumentOutOfRangeException(nameof(layer));
            layers[layer] = layerName;
        }
    }
}
