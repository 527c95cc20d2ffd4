using System.Collections.Generic;
using Core.TourModules.ActionModule;
using Core.TourModules.OverlayModule;
using Newtonsoft.Json;
using UnityEngine;

namespace Core.Utils.TourMetaDataDeserializing
{
    /// <summary>
    /// The tour meta document as the server writes it: axes of the meta, colours as [r, g, b, a]
    /// with r, g, b in 0..255, asset URLs that may be relative, texts in every language.
    /// Dictionaries are keyed by id; start is the id of the first point.
    /// </summary>
    public class JsonTourMetaData
    {
        [JsonProperty(Required = Required.Always)] public int id;
        [JsonProperty(Required = Required.Always)] public int[] resolutions;
        [JsonProperty(Required = Required.Always)] public int start;
        [JsonProperty(Required = Required.Always)] public Dictionary<int, PointJson> points;
        public Dictionary<int, FloorJson> floors;
        public bool dollhouse;
        public bool binocular;
        /// <summary>The tour's 3D model, which the dollhouse shows.</summary>
        public string model;
        public Dictionary<string, AudioJson> audio;
        public Dictionary<string, OverlayJson> overlays;
        public Dictionary<string, ActionJson> actions;
        public ShadowInfo shadow;

        /// <summary>[x, y, z]; none reads as the origin.</summary>
        public class VelvovexVector3 : List<double>
        {
            public static explicit operator Vector3(VelvovexVector3 v) =>
                v == null ? Vector3.zero : ToUnitySpaceConverter.Vector3((float) v[0], (float) v[1], (float) v[2]);
        }

        /// <summary>[x, y, z, w]; none reads as no rotation.</summary>
        public class VelvovexQuaternion : List<double>
        {
            public static explicit operator Quaternion(VelvovexQuaternion q) =>
                q == null ? Quaternion.identity : ToUnitySpaceConverter.Quaternion((float) q[0], (float) q[1], (float) q[2], (float) q[3]);
        }

        /// <summary>One variant of the tour's look, chosen in the shadow menu.</summary>
        public class Shadow
        {
        }

        public class FloorJson
        {
            public StringI18n? title;
            public string small;
            public string big;
        }

        /// <summary>Panoramas maps each of the tour's resolutions to the point's image.</summary>
        public class PointJson
        {
            public int floor;
            public StringI18n? title;
            public VelvovexVector3 position;
            public VelvovexQuaternion rotation;
            public Dictionary<int, string> panoramas;
        }

        /// <summary>Points limits the sound to those points; none plays it everywhere.</summary>
        public class AudioJson
        {
            public string url;
            public bool loop;
            public int[] points;
            public float volume = 1;
        }

        /// <summary>
        /// One action; type (popup, video, sound, href, goto, tour, toggle_overlay) says which of
        /// the fields it uses. A popup button with a tourId opens that tour, else its url.
        /// </summary>
        public class ActionJson
        {
            public string type;
            public string url;
            public Dictionary<string, string> urls;
            public int id;
            public bool keep_position;
            public int? skybox;
            public int? skybox_offset;
            public VelvovexQuaternion q;
            public int duration;
            public float[] bg;
            public PopupSize size;
            public StringI18n? title;
            public StringI18n? body;
            public ButtonJson[] buttons;

            public class ButtonJson
            {
                public StringI18n? text;
                public string url;
                public float[] color;
                public int? tourId;
            }
        }

        /// <summary>
        /// An overlay; type (image, text, ellipse, polygon, polyline) names the class of widget.
        /// Coords are local points [x1, y1, z1, x2, ...] around pos.
        /// </summary>
        public class OverlayJson
        {
            public string type;
            public object widget;
            public string[] actions;
            public StringI18n? tooltip;

            public abstract class Widget
            {
                public VelvovexVector3 pos;
                public VelvovexQuaternion q;
            }

            public class Border
            {
                public float[] color;
                public float width;
            }

            public class Font
            {
                public string family;
                public float size;
                public bool bold;
                public bool italic;
                public Overlay.Font.Aligment align;
                public float[] color;
                public Border outline;
            }

            /// <summary>Size is [diameter, height].</summary>
            public struct Arrow
            {
                public float[] color;
                public float[] size;
            }

            public class TextWidget : Widget
            {
                public StringI18n text;
                public bool billboardmode;
                public bool perspective;
                public Font font;
                public Leg leg;
                public Bar bar;
            }

            /// <summary>The label of a polyline.</summary>
            public class OverlayTextWidget : TextWidget
            {
                public StringI18n content;
            }

            public class Leg
            {
                public VelvovexVector3 end;
                public float[] color;
                public float width;
            }

            public class Bar
            {
                public float? aspect_ratio;
                public float radius;
                public Border border;
                public float[] color;
                public float padding;
            }

            /// <summary>Preset names a built-in image, used when there is no uri.</summary>
            public class ImageWidget : Widget
            {
                public bool billboardmode;
                public bool perspective;
                public string uri;
                public string url_hover;
                public int? preset;
                public float size;
            }

            /// <summary>Arrows are the start and finish arrows.</summary>
            public class PolylineWidget : Widget
            {
                public float[] coords;
                public float[] color;
                public float width;
                public OverlayTextWidget text;
                public Arrow?[] arrows;
            }

            /// <summary>Faces are triangles, three indices of points each.</summary>
            public class PolygonWidget : Widget
            {
                public float[] coords;
                public int[] faces;
                public float[] fill;
                public float[] fillHover;
                public Border border;
            }

            /// <summary>Radiuses are [rx, ry].</summary>
            public class EllipseWidget : Widget
            {
                public float[] radiuses;
                public float[] fill;
                public float[] fillHover;
                public Border border;
            }
        }
    }
}
