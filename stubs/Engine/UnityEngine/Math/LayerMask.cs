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
        /// ("tourignorecollider", "tourinteractable").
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
    }
}
