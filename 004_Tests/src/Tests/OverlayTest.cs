/*
 * Builds a dictionary of overlay descriptions keyed by string ids and logs it as indented JSON
 * when the component starts. Each Add helper creates an OverlayJson, sets its type tag, and
 * attaches the matching widget carrying a position and rotation. Positions and rotations are built
 * as VelvovexVector3 and VelvovexQuaternion values from raw doubles, in the order the arguments
 * are given. Colours come from GetColor, so each run prints different colour values but the same
 * geometry.
 */
using Core.Utils.TourMetaDataDeserializing;
using static Core.Utils.TourMetaDataDeserializing.JsonTourMetaData;
using Newtonsoft.Json;
using UnityEngine;

namespace Tests
{
    public class OverlayTest : MonoBehaviour
    {
        void Start()
        {
            // The string keys become the property names of the logged JSON object; Add throws if a
            // key is repeated.
            var dict =
                new System.Collections.Generic.Dictionary<string, OverlayJson>();

            dict.Add("1",
                AddImage(GetVelvovexVector3(2.0419781208038330, -10.8723745346069340, 0.91445583105087280),
                    GetVelvovexQuaternion(0.00006400914571713656350, -0.00000988610645435983388,
                        0.00001731951851979829392, 1)));
            dict.Add("10",
                AddImage(GetVelvovexVector3(2.06548689936709860, -12.0329633921111670, 1.35982873774051920),
                    GetVelvovexQuaternion(-0.0002416904384972377900, 0.00001115682230613118692,
                        -0.00013706890284842445, 0.99999996133668600)));
            dict.Add("11",
                AddImage(GetVelvovexVector3(2.065486899367098600, -9.0514530988929010, 1.35982873774051920),
                    GetVelvovexQuaternion(-0.00024169043849725508, 0.00001115682230611036800,
                        -0.00013706890284833140, 0.99999996133668590)));
            // This rotation has x and y at zero and z and w both equal to sin 45° = cos 45°, so it
            // is a 90° turn about the third axis, with w passed last.
            dict.Add("12",
                AddText(GetVelvovexVector3(2.7488998889923097, -10.4817112767763770, 1.2028590318974703),
                    GetVelvovexQuaternion(0, 0f, .7071067811865475244008443621048, .7071067811865475244008443621048)));
            // Indented formatting puts each property on its own line, and the result appears only
            // in the Unity console.
            Debug.Log(JsonConvert.SerializeObject(dict, Formatting.Indented));
        }


        /// <summary>
        /// Text overlays get billboardmode on and perspective off, plus a serif, non-bold,
        /// non-italic font with random fill and outline colours and an outline width of 1.
        /// </summary>
        private OverlayJson AddText(VelvovexVector3 pos, VelvovexQuaternion rotation)
        {
            var textOverlay = new OverlayJson();
            textOverlay.type = "text";

            var textWidget = new OverlayJson.TextWidget();
            textWidget.pos = pos;
            textWidget.q = rotation;

            textWidget.text = new StringI18n();
            // The sample value mixes Latin and Cyrillic characters, so the JSON carries non-ASCII
            // text.
            textWidget.text.Value = "test текст Ж";
            textWidget.billboardmode = true;
            textWidget.perspective = false;
            var f = new OverlayJson.Font();
            f.family = "serif";
            f.bold = false;
            f.italic = false;
            f.color = GetColor();

            f.outline = new OverlayJson.Border
            {
                color = GetColor(),
                width = 1,
            };

            textWidget.font = f;
            textOverlay.widget = textWidget;

            return textOverlay;
        }

        /// <summary>
        /// Polyline overlays get six random coordinates, which are three x,z points per the
        /// existing note, along with a random colour, a random width, a caption, and two arrows.
        /// </summary>
        private OverlayJson AddPolyline(VelvovexVector3 pos, VelvovexQuaternion rotation)
        {
            var polylineOverlay = new OverlayJson();
            polylineOverlay.type = "polyline";

            var polylineWidget = new OverlayJson.PolylineWidget();
            polylineWidget.pos = pos;
            polylineWidget.q = rotation;

            polylineWidget.coords = new float[6]; //x1,z1,x2,z2,...xn,zn

            for (var i = 0; i < polylineWidget.coords.Length; i++)
                polylineWidget.coords[i] = Random.Range(-2f, 2f);

            polylineWidget.color = GetColor();

            // Because one argument is a float, the float overload is used and the width lies in
            // [0, 0.3].
            polylineWidget.width = Random.Range(0, 0.3f); //better to keep it low

            var t = new OverlayJson.OverlayTextWidget();
            t.content = new StringI18n();
            t.content.Value = "polyline text";
            polylineWidget.text = t;

            // The array is of nullable Arrow, so every slot starts as null until the loop below
            // assigns a new Arrow to each of the two slots.
            polylineWidget.arrows = new OverlayJson.Arrow?[2]; //only two exists

            for (var i = 0; i < polylineWidget.arrows.Length; i++)
            {
                var a = new OverlayJson.Arrow();
                a.color = GetColor();
                // Each arrow gets the same two-element size, 0.2 then 0.1, and only its colour is
                // random.
                a.size = new[] {0.2f, 0.1f};
                polylineWidget.arrows[i] = a;
            }

            polylineOverlay.widget = polylineWidget;
            return polylineOverlay;
        }

        /// <summary>
        /// Polygon overlays get twelve fixed coordinates, six faces indices forming two groups of
        /// three, a random fill, and a random border of width 0.1.
        /// </summary>
        private OverlayJson AddPolygon(VelvovexVector3 pos, VelvovexQuaternion rotation)
        {
            var polygon = new OverlayJson();
            polygon.type = "polygon";

            var polygonWidget = new OverlayJson.PolygonWidget();
            polygonWidget.pos = pos;
            polygonWidget.q = rotation;

            /*Like a polyline above
             *But now:*/
            polygonWidget.coords = new float[]
                {0, 0, 0, 2, 0, 1, 0, 2, -1, 2, 2, 0.5f};

            // The indices form the triples (0,2,1) and (2,3,1), so the two triangles share indices
            // 2 and 1.
            polygonWidget.faces = new int[] { 0, 2, 1, 2, 3, 1}; //numbers are entries in coords array

            polygonWidget.fill = GetColor();

            var border = new OverlayJson.Border
            {
                color = GetColor(),
                width = 0.1f,
            };

            polygonWidget.border = border; //only one boundary for all coords
            polygon.widget = polygonWidget;
            return polygon;
        }

        /// <summary>
        /// Ellipse overlays get radii 1 and 3, a random fill, and a random border of width 0.1.
        /// </summary>
        private OverlayJson AddEllipse(VelvovexVector3 pos, VelvovexQuaternion rotation)
        {
            var ellipse = new OverlayJson();
            ellipse.type = "ellipse";

            var ellipseWidget = new OverlayJson.EllipseWidget();
            ellipseWidget.pos = pos;
            ellipseWidget.q = rotation;

            ellipseWidget.radiuses = new float[] {1, 3}; //rx, ry

            ellipseWidget.fill = GetColor();

            var border = new OverlayJson.Border
            {
                color = GetColor(),
                width = 0.1f,
            };

            ellipseWidget.border = border; //only one boundary for all coords

            ellipse.widget = ellipseWidget;
            return ellipse;
        }

        /// <summary>
        /// Image overlays are billboarded with perspective on, and they take preset 2 instead of a
        /// colour.
        /// </summary>
        private OverlayJson AddImage(VelvovexVector3 pos, VelvovexQuaternion rotation)
        {
            var image = new OverlayJson();
            image.type = "image";

            var imageWidget = new OverlayJson.ImageWidget();
            imageWidget.pos = pos;
            imageWidget.q = rotation;

            imageWidget.billboardmode = true;
            imageWidget.perspective = true;

            imageWidget.preset = 2; //green
            image.widget = imageWidget;

            return image;
        }

        /// <summary>
        /// Returns the vector's components in x, y, z order by calling the double overload.
        /// </summary>
        private VelvovexVector3 GetVelvovexVector3(Vector3 vector)
        {
            var v = new VelvovexVector3();
            v.Add(vector.x);
            v.Add(vector.z);
            v.Add(vector.y);
            return GetVelvovexVector3(vector.x, vector.y, vector.z);
        }

        /// <summary>
        /// Appends the components in the order given, so callers must pass them in the axis order
        /// the overlay format expects.
        /// </summary>
        private VelvovexVector3 GetVelvovexVector3(double x, double y, double z)
        {
            var v = new VelvovexVector3();
            v.Add(x);
            v.Add(y);
            v.Add(z);
            return v;
        }

        /// <summary>
        /// Negates x and swaps y with z, appending (-x, z, y, w); for example, (0.1, 0.2, 0.3, 0.9)
        /// becomes (-0.1, 0.3, 0.2, 0.9).
        /// </summary>
        private VelvovexQuaternion GetVelvovexQuaternion(Quaternion quaternion)
        {
            var q = new VelvovexQuaternion();
            q.Add(-quaternion.x);
            q.Add(quaternion.z);
            q.Add(quaternion.y);
            q.Add(quaternion.w);
            return q;
        }

        /// <summary>
        /// Appends the components in the given order with w last, and does no conversion or
        /// normalisation.
        /// </summary>
        private VelvovexQuaternion GetVelvovexQuaternion(double x, double y, double z, double w)
        {
            var q = new VelvovexQuaternion();
            q.Add(x);
            q.Add(y);
            q.Add(z);
            q.Add(w);
            return q;
        }

        private float[] GetColor()
        {
            var value = new float[4];
            // With two int arguments Random.Range excludes the maximum, so each RGB channel is a
            // whole number from 0 to 254, while alpha is fixed at 1.
            for (var i = 0; i < 3; i++)
                value[i] = Random.Range(0, 255);

            value[3] = 1; //alpha
            return value;
        }
    }
}
