using System;
using Core.Utils.TourMetaDataDeserializing;
using UnityEngine;

namespace Core.TourModules.OverlayModule
{
    /// <summary>
    /// An overlay of the tour in Unity's space: its widget (one of the nested widget classes),
    /// the ids of the actions a click runs (null: not clickable) and its tooltip. Coords are
    /// local to pos and q; sizes and widths are in metres.
    /// </summary>
    public class Overlay
    {
        public Widget widget;
        public string[] actions;
        public StringI18n? tooltip;

        public abstract class Widget
        {
            public Vector3 pos;
            public Quaternion q;
        }

        public class Border
        {
            public Color color;
            public float width;
        }

        public class Font
        {
            public enum Aligment
            {
                center,
                left,
                right
            }

            public string family;
            public float size;
            public bool bold;
            public bool italic;
            public Aligment align;
            public Color color;
            public Border outline;
        }

        /// <summary>
        /// A label; perspective off keeps its size on screen, billboardmode turns it to the
        /// spectator.
        /// </summary>
        public class OverlayTextWidget : Widget
        {
            /// <summary>A line from the label to end.</summary>
            public class Leg
            {
                public Vector3 end;
                public Color color;
                public float width;
            }

            /// <summary>The plate behind the text; radius is a percentage of its shorter side.</summary>
            public class Bar
            {
                public float? aspect_ratio;
                public float radius;
                public Border border;
                public Color color;
                public float padding;
            }

            public StringI18n text;
            public bool billboardmode;
            public bool perspective;
            public Font font;
            public Leg leg;
            public Bar bar;
        }

        public class OverlayImageWidget : Widget
        {
            public bool billboardmode;
            public bool perspective;
            public Uri uri;
            public Uri url_hover;
            public int? preset;
            public float size;
        }

        public class OverlayPolylineWidget : Widget
        {
            public class Arrow
            {
                public float diameter;
                public float height;
                public Color color;
            }

            public Vector3[] coords;
            public Color color;
            public float width;
            public OverlayTextWidget text;
            public Arrow startArrow;
            public Arrow finishArrow;
        }

        public class OverlayPolygonWidget : Widget
        {
            public Vector3[] coords;
            public int[] faces;
            public Color fill;
            public Color fillHover;
            public Border border;
        }

        public class OverlayEllipseWidget : Widget
        {
            public Vector2 radiuses;
            public Color fill;
            public Color fillHover;
            public Border border;
        }
    }
}
