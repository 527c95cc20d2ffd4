/*
 * Parses the raw text into JsonTourMetaData, using settings that keep strings as written, and
 * rejects a document with no resolutions or a start that is not one of its points. It then builds
 * TourMetaData: titles are taken for lang, positions and rotations are converted to Unity types,
 * and every asset URL goes through one local Url function. Overlay widgets are read in two steps:
 * the overlay's type picks the JSON class the widget token is read into, that is turned into a
 * runtime widget, and Place copies its position and rotation. Actions are chosen by their type
 * string. Small helpers convert colors, borders, points and arrows, and pass null through.
 */
using System;
using System.Linq;
using App.Gateways.TourMetaDataRepository;
using Core.TourModules.ActionModule;
using Core.TourModules.OverlayModule;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using static Core.Utils.TourMetaDataDeserializing.JsonTourMetaData;
using Action = Core.TourModules.ActionModule.Action;

namespace Core.Utils.TourMetaDataDeserializing
{
    /// <summary>
    /// Reads a tour meta document (see JsonTourMetaData) into TourMetaData.
    /// </summary>
    public static class TourMetaDataDeserializer
    {
        /// <summary>
        /// Texts are kept as written, even those that look like dates.
        /// </summary>
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            Converters = { new VelvovexStringConverter() },
            DateParseHandling = DateParseHandling.None,
        };

        /// <summary>
        /// Built from the same Settings, so widget tokens read with ToObject get the same string
        /// converter and date handling as the whole document.
        /// </summary>
        private static readonly JsonSerializer Serializer = JsonSerializer.Create(Settings);

        /// <summary>
        /// Relative asset URLs stay relative.
        /// </summary>
        public static TourMetaData Execute(string raw, string lang, Func<string, string> floorName) =>
            Execute(raw, lang, floorName, null);

        /// <summary>
        /// Texts are taken in lang, a floor without a title gets floorName of its number, and
        /// relative asset URLs are resolved against appDomain. A document that is no tour meta
        /// (not JSON, no id, resolutions, points or start, a start that is none of the points, an
        /// unknown kind of overlay or action) throws.
        /// </summary>
        public static TourMetaData Execute(string raw, string lang, Func<string, string> floorName, Uri appDomain)
        {
            // Raw text that is the JSON literal null gives null, which the next check rejects.
            // Text that is not JSON throws from Newtonsoft itself.
            var json = JsonConvert.DeserializeObject<JsonTourMetaData>(raw, Settings);
            // The start id must be a key of points, and an empty resolutions array is rejected.
            if (json == null || json.resolutions.Length == 0 || !json.points.ContainsKey(json.start))
                throw new JsonSerializationException("The tour meta has no resolutions or no start point");

            // A null url stays null. Without appDomain the text becomes a relative or absolute Uri
            // as written. With it, an absolute url is kept, and a relative one is resolved by
            // standard URI rules, replacing the base's last path segment unless the base ends in a
            // slash.
            Uri Url(string url) => url == null ? null
                : appDomain == null ? new Uri(url, UriKind.RelativeOrAbsolute) : new Uri(appDomain, url);

            // Floor is always a dictionary, empty when the document has no floors. Audio, Overlays
            // and Actions stay null when absent. A floor falls back to floorName of its key as
            // text only when its title is missing or gives null for lang.
            return new TourMetaData
            {
                Id = json.id,
                Resolutions = json.resolutions,
                StartTourPointId = json.start,
                Points = json.points.ToDictionary(p => p.Key, p => new Point
                {
                    FloorId = p.Value.floor,
                    Title = p.Value.title?.GetForLocaleOrDefault(lang),
                    Position = (Vector3) p.Value.position,
                    Rotation = (Quaternion) p.Value.rotation,
                    Panoramas = p.Value.panoramas?.ToDictionary(i => i.Key, i => Url(i.Value)),
                }),
                Floor = (json.floors ?? new()).ToDictionary(f => f.Key, f => new Floor
                {
                    Title = f.Value.title?.GetForLocaleOrDefault(lang) ?? floorName(f.Key.ToString()),
                    SmallImage = Url(f.Value.small),
                    BigImage = Url(f.Value.big),
                }),
                HasDollhouse = json.dollhouse,
                HasBinocular = json.binocular,
                Model = Url(json.model),
                Audio = json.audio?.ToDictionary(a => a.Key,
                    a => new TourAudio(Url(a.Value.url), new TourAudioOptions(a.Value.loop, a.Value.points, a.Value.volume))),
                Overlays = json.overlays?.ToDictionary(o => o.Key, o => new Overlay
                {
                    widget = ToWidget(o.Value.type, (JToken) o.Value.widget, Url),
                    actions = o.Value.actions,
                    tooltip = o.Value.tooltip,
                }),
                Actions = json.actions?.ToDictionary(a => a.Key, a => ToAction(a.Value, Url)),
                Shadow = json.shadow,
            };
        }

        /// <summary>
        /// The widget token is read into the JSON class chosen by type. Text goes straight to
        /// ToText, which calls Place itself. The other kinds go through Read. The ellipse takes the
        /// first two numbers of radiuses as x and y.
        /// </summary>
        private static Overlay.Widget ToWidget(string type, JToken token, Func<string, Uri> url) => type switch
        {
            "image" => Read(token, (OverlayJson.ImageWidget image) => new Overlay.OverlayImageWidget
            {
                billboardmode = image.billboardmode, perspective = image.perspective, uri = url(image.uri),
                url_hover = url(image.url_hover), preset = image.preset, size = image.size,
            }),
            "text" => ToText(token.ToObject<OverlayJson.TextWidget>(Serializer)),
            "polyline" => Read(token, (OverlayJson.PolylineWidget line) => new Overlay.OverlayPolylineWidget
            {
                coords = ToPoints(line.coords), color = ToColor(line.color), width = line.width,
                text = ToText(line.text), startArrow = ToArrow(line.arrows, 0), finishArrow = ToArrow(line.arrows, 1),
            }),
            "polygon" => Read(token, (OverlayJson.PolygonWidget polygon) => new Overlay.OverlayPolygonWidget
            {
                coords = ToPoints(polygon.coords), faces = polygon.faces, fill = ToColor(polygon.fill),
                fillHover = ToColor(polygon.fillHover), border = ToBorder(polygon.border),
            }),
            "ellipse" => Read(token, (OverlayJson.EllipseWidget ellipse) => new Overlay.OverlayEllipseWidget
            {
                radiuses = new Vector2(ellipse.radiuses[0], ellipse.radiuses[1]), fill = ToColor(ellipse.fill),
                fillHover = ToColor(ellipse.fillHover), border = ToBorder(ellipse.border),
            }),
            _ => throw new JsonSerializationException($"Unknown overlay type {type}"),
        };

        /// <summary>
        /// The same deserialized object feeds both the widget factory and Place, so pos and q
        /// always come from this token.
        /// </summary>
        private static Overlay.Widget Read<T>(JToken token, Func<T, Overlay.Widget> widget) where T : OverlayJson.Widget
        {
            var json = token.ToObject<T>(Serializer);
            return Place(widget(json), json);
        }

        /// <summary>
        /// Returns the widget it was given, so Read and ToText can return the result of this call
        /// directly. pos and q are converted through their explicit casts to Unity types.
        /// </summary>
        private static T Place<T>(T widget, OverlayJson.Widget json) where T : Overlay.Widget
        {
            widget.pos = (Vector3) json.pos;
            widget.q = (Quaternion) json.q;
            return widget;
        }

        /// <summary>
        /// A polyline's label takes its text from content.
        /// </summary>
        private static Overlay.OverlayTextWidget ToText(OverlayJson.TextWidget text) => text == null ? null
            : Place(new Overlay.OverlayTextWidget
            {
                text = text is OverlayJson.OverlayTextWidget label ? label.content : text.text,
                billboardmode = text.billboardmode,
                perspective = text.perspective,
                font = text.font == null ? null : new Overlay.Font
                {
                    family = text.font.family, size = text.font.size, bold = text.font.bold, italic = text.font.italic,
                    align = text.font.align, color = ToColor(text.font.color), outline = ToBorder(text.font.outline),
                },
                leg = text.leg == null ? null : new Overlay.OverlayTextWidget.Leg
                {
                    end = (Vector3) text.leg.end, color = ToColor(text.leg.color), width = text.leg.width,
                },
                bar = text.bar == null ? null : new Overlay.OverlayTextWidget.Bar
                {
                    aspect_ratio = text.bar.aspect_ratio, radius = text.bar.radius, border = ToBorder(text.bar.border),
                    color = ToColor(text.bar.color), padding = text.bar.padding,
                },
            }, text);

        /// <summary>
        /// The rotation is converted only when present, so goto and tour actions get a null q when
        /// the document has none.
        /// </summary>
        private static Action ToAction(ActionJson action, Func<string, Uri> url)
        {
            var q = action.q == null ? (Quaternion?) null : (Quaternion) action.q;
            switch (action.type)
            {
                case "popup":
                    // A button with a tourId becomes a tour button, and its text, url and color
                    // are not read. Any other button resolves its url through url.
                    return new ActionPopup
                    {
                        bg = ToColor(action.bg), size = action.size, title = action.title, body = action.body,
                        buttons = action.buttons?.Select(b => b.tourId != null
                            ? (IButtonActionPopup) new ButtonActionPopupTour { tourId = b.tourId.Value }
                            : new ButtonActionPopup { text = b.text, url = url(b.url), color = ToColor(b.color) }).ToList(),
                    };
                case "video":
                    // Video urls keep their keys, and each value is resolved through url.
                    return new ActionVideo { urls = action.urls?.ToDictionary(u => u.Key, u => url(u.Value)) };
                case "sound":
                    return new ActionSound { url = url(action.url) };
                case "href":
                    return new ActionHref { url = url(action.url) };
                case "goto":
                    return new ActionGoto { skybox = action.skybox, skybox_offset = action.skybox_offset, q = q, duration = action.duration };
                case "tour":
                    return new ActionTour { id = action.id, keep_position = action.keep_position, skybox = action.skybox, q = q };
                case "toggle_overlay":
                    // A toggle_overlay action carries no data from the document.
                    return new ActionToggleOverlay();
                default:
                    throw new JsonSerializationException($"Unknown action type {action.type}");
            }
        }

        /// <summary>
        /// [r, g, b] or [r, g, b, a]: r, g, b in 0..255, a in 0..1; none is transparent.
        /// </summary>
        private static Color ToColor(float[] c) =>
            c == null ? default : new Color(c[0] / 255f, c[1] / 255f, c[2] / 255f, c.Length > 3 ? c[3] : 1);

        /// <summary>
        /// A missing border gives null; its color follows ToColor.
        /// </summary>
        private static Overlay.Border ToBorder(OverlayJson.Border border) =>
            border == null ? null : new Overlay.Border { color = ToColor(border.color), width = border.width };

        /// <summary>
        /// Coordinates are taken in threes through ToUnitySpaceConverter.Vector3, and one or two
        /// numbers left at the end are dropped. Seven numbers give two points.
        /// </summary>
        private static Vector3[] ToPoints(float[] coords) => coords == null ? null
            : Enumerable.Range(0, coords.Length / 3)
                .Select(i => ToUnitySpaceConverter.Vector3(coords[3 * i], coords[3 * i + 1], coords[3 * i + 2]))
                .ToArray();

        /// <summary>
        /// Index 0 is the start arrow and index 1 the finish arrow. A missing array, a shorter one
        /// or a null entry gives no arrow. size[0] becomes the diameter and size[1] the height.
        /// </summary>
        private static Overlay.OverlayPolylineWidget.Arrow ToArrow(OverlayJson.Arrow?[] arrows, int index) =>
            arrows == null || arrows.Length <= index || arrows[index] == null ? null
                : new Overlay.OverlayPolylineWidget.Arrow
                {
                    diameter = arrows[index].Value.size[0], height = arrows[index].Value.size[1],
                    color = ToColor(arrows[index].Value.color),
                };
    }
}
