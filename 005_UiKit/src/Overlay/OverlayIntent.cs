/*
 * Defines the overlay intents: a reset, an action carrying an overlay's action strings and the
 * world position it came from, and a replacement map of overlay elements keyed by string. The
 * overlay elements here dispatch Action to the overlay presenter when clicked.
 */
using System;
using System.Collections.Generic;
using UiKit.Overlay.Action;
using UiKit.Overlay.Mesh;
using UiKit.Utils;
using UiKit.Zenject;
using UnityEngine;
using Core.Utils.TourMetaDataDeserializing;
using UiKit.Base;

namespace UiKit.Overlay
{
    public abstract class OverlayIntent : IIntent
    {
        public class Reset : OverlayIntent
        {
            public Reset() { }
        }

        public class Action : OverlayIntent
        {
            public readonly string[] actions;
            public readonly Vector3 position;
            public Action(string[] actions, Vector3 position)
            {
                this.actions = actions;
                this.position = position;
            }
        }

        public class ChangeOverlayElements : OverlayIntent
        {
            /// <summary>
            /// The dictionary is stored by reference, not copied.
            /// </summary>
            public readonly Dictionary<string, IOverlayElement> Elements;
            public ChangeOverlayElements(Dictionary<string, IOverlayElement> elements)
            {
                Elements = elements;
            }
        }
    }
}
