// The start, part 3: what Unity's input and screen would do, as typed commands: show (the active UI
// tree with texts, input values and toggles, where the camera looks in a tour; `show all` every
// active object), click <object, text or public handler>, type <object> <text> (over the field's
// text; a dropdown: the option), key <KeyCode>, headset on|off, mouse <x> <y> (moves the pointer:
// UI clicks happen there). A click on an object of the scene (its collider, or its first child's)
// is a mouse click where the main camera sees it, the mouse staying there; type on a slider moves
// it, the pointer over it. In the headset: controller <left|right> <trigger|up|down|left|right>
// [press|release] (a click, or held from press to release; up… right press the touchpad at that
// edge), point <object> [<u> <v>] (the controllers' pointer hits it: at that fraction of its rectangle,
// else at its middle).
// The frame loop and wait/quit are in Program.cs.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using HTC.UnityPlugin.Pointer3D;
using HTC.UnityPlugin.Vive;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.XR;
using Valve.VR;

namespace Host
{
    public static class Commands
    {
        public static string Run(string line)
        {
            var parts = line.Trim().Split(' ', 2);
            var arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "show": return Show(arg == "all");
                case "click": return Click(arg);
                case "type":
                    var words = arg.Split(' ', 2);
                    return Type(words[0], words.Length > 1 ? words[1] : "");
                case "key":
                    Input.PressKey(Enum.Parse<KeyCode>(arg, true));
                    return "";
                case "mouse":
                    var xy = arg.Split(' ').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                    Input.MoveMouse(new Vector3(xy[0], xy[1]));
                    return "";
                case "headset":
                    XRSettings.SimulateHeadset(arg == "on");
                    return "";
                case "controller": return Controller(arg.Split(' '));
                case "point": return Point(arg);
                default: return $"unknown command: {line}\n";
            }
        }

        /// <summary>
        /// A button of a hand's controller, as both device libraries see it (the SteamVR device, and
        /// the Vive hand for the trigger).
        /// </summary>
        private static string Controller(string[] words)
        {
            var edge = Array.IndexOf(new[] { "trigger", "up", "down", "left", "right" }, words.ElementAtOrDefault(1));
            if (edge < 0) return $"unknown controller button: {string.Join(' ', words)}\n";
            var left = words[0] == "left";
            var index = left ? Scene.LeftController : Scene.RightController;
            var button = edge == 0 ? EVRButtonId.k_EButton_SteamVR_Trigger : EVRButtonId.k_EButton_SteamVR_Touchpad;
            if (edge > 0) SteamVR_Controller.SimulateAxis(index, button, new[] { Vector2.up, Vector2.down, Vector2.left, Vector2.right }[edge - 1]);
            var how = words.ElementAtOrDefault(2);
            (how == "press" ? SteamVR_Controller.SimulatePress : how == "release" ? SteamVR_Controller.SimulateRelease : (Action<int, EVRButtonId>)SteamVR_Controller.SimulateClick)(index, button);
            if (edge == 0)
                (how == "press" ? ViveInput.SimulatePress : how == "release" ? ViveInput.SimulateRelease : (Action<HandRole, ControllerButton>)ViveInput.SimulateClick)(left ? HandRole.LeftHand : HandRole.RightHand, ControllerButton.Trigger);
            return "";
        }

        /// <summary>The pointer hits the object: at (u, v) of its rectangle, else its collider's or its own middle.</summary>
        private static string Point(string arg)
        {
            var m = Regex.Match(arg, @"^(.+?)(?: (-?[\d.]+) (-?[\d.]+))?$");
            var go = Find(m.Groups[1].Value);
            var pointer = UnityEngine.Object.FindObjectOfType<Pointer3DRaycaster>();
            if (go == null || pointer == null) return $"no pointer or no '{m.Groups[1].Value}'\n";
            var at = go.GetComponent<Collider>()?.bounds.center ?? go.transform.position;
            if (m.Groups[2].Success && go.transform is RectTransform rect)
            {
                var uv = new Vector2(float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture));
                at = rect.TransformPoint(rect.rect.min + Vector2.Scale(uv, rect.rect.size));
            }
            pointer.SimulateHit(go, at, (pointer.transform.position - at).normalized);
            return "";
        }

        private static GameObject[] Active() =>
            UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).ToArray();

        /// <summary>
        /// The active object of that name, else the one showing that text; "a/b" is the b nearest
        /// to a (e.g. a badge's button: "Villa: garden/downloadButton").
        /// </summary>
        public static GameObject Find(string name)
        {
            var all = Active();
            var found = all.FirstOrDefault(g => g.name == name) ?? all.FirstOrDefault(g => Text(g) == name);
            var slash = name.LastIndexOf('/');
            if (found != null || slash < 0) return found;
            var last = name.Substring(slash + 1);
            for (var t = Find(name.Substring(0, slash))?.transform; t != null; t = t.parent)
            {
                var near = t.GetComponentsInChildren<Transform>().FirstOrDefault(c => c.name == last || Text(c.gameObject) == last);
                if (near != null) return near.gameObject;
            }
            return null;
        }

        public static string Click(string name)
        {
            var go = Find(name);
            if (go == null) return Handler(name);
            if (go.GetComponentInChildren<Collider>() is Collider collider) return ClickScene(name, collider);
            var data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left, position = Input.mousePosition };
            for (var t = go.transform; t != null; t = t.parent)
            {
                var target = t.gameObject;
                if (target.GetComponent<IPointerClickHandler>() == null && target.GetComponent<IPointerDownHandler>() == null) continue;
                ExecuteEvents.Execute(target, data, ExecuteEvents.pointerDownHandler);
                ExecuteEvents.Execute(target, data, ExecuteEvents.pointerUpHandler);
                ExecuteEvents.Execute(target, data, ExecuteEvents.pointerClickHandler);
                return "";
            }
            return $"'{name}' is not clickable\n";
        }

        private static string ClickScene(string name, Collider collider)
        {
            var camera = Camera.main;
            var point = camera == null ? Vector3.back : camera.WorldToScreenPoint(collider.bounds.center);
            if (point.z <= 0 || point.x < 0 || point.y < 0 || point.x > Screen.width || point.y > Screen.height) return $"'{name}' is not in view\n";
            Input.MoveMouse(point);
            Input.ClickMouse(0);
            return "";
        }

        /// <summary>
        /// A public handler that the scene would have wired to a button, e.g. ClickToEstates.
        /// </summary>
        private static string Handler(string method)
        {
            foreach (var behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
            {
                var m = behaviour.GetType().GetMethod(method, System.Type.EmptyTypes);
                if (m == null || !behaviour.isActiveAndEnabled) continue;
                m.Invoke(behaviour, null);
                return "";
            }
            return $"no active object or handler '{method}'\n";
        }

        private static string Type(string name, string text)
        {
            var go = Find(name);
            if (go?.GetComponent<TextEntryBase>() is TextEntryBase field)
            {
                // As a user selects the field's text and types over it.
                field.text = "";
                field.TypeText(text);
            }
            else if (go?.GetComponentInChildren<TMP_Dropdown>() is TMP_Dropdown dropdown && dropdown.options.Any(o => o.text == text))
                dropdown.value = dropdown.options.FindIndex(o => o.text == text);
            else if (go?.GetComponentInChildren<Slider>(true) is Slider slider)
            {
                var data = new PointerEventData(EventSystem.current);
                ExecuteEvents.Execute(go, data, ExecuteEvents.pointerEnterHandler);
                slider.value = float.Parse(text, CultureInfo.InvariantCulture);
                ExecuteEvents.Execute(go, data, ExecuteEvents.pointerExitHandler);
            }
            else return $"no input field '{name}'\n";
            return "";
        }

        private static string Text(GameObject go) =>
            go.GetComponent<TMP_Text>()?.text ?? go.GetComponent<Text>()?.text;

        /// <summary>The active tree: objects that show something, and the way to them.</summary>
        public static string Show(bool all = false)
        {
            var sb = new StringBuilder();
            foreach (var root in Active().Where(g => g.transform.parent == null)) Describe(root.transform, 0, sb, all);
            return sb.ToString();
        }

        private static bool Describe(Transform t, int depth, StringBuilder sb, bool all)
        {
            if (!t.gameObject.activeInHierarchy) return false;
            var go = t.gameObject;
            var notes = new StringBuilder();
            var text = Text(go);
            if (!string.IsNullOrEmpty(text)) notes.Append($" \"{text}\"");
            if (go.GetComponent<TMP_InputField>() is TMP_InputField tmp) notes.Append($" [input '{tmp.text}']");
            if (go.GetComponent<Toggle>() is Toggle toggle) notes.Append(toggle.isOn ? " [on]" : " [off]");
            if (go.GetComponent<TMP_Dropdown>() is TMP_Dropdown dropdown)
                notes.Append($" [dropdown {dropdown.value} of {string.Join(", ", dropdown.options.Select(o => $"'{o.text}'"))}]");
            if (go.GetComponent<Slider>() is Slider slider) notes.Append($" [slider {slider.value}]");
            if (go.GetComponent<Image>() is Image image && image.type == Image.Type.Filled) notes.Append($" [fill {image.fillAmount:0.##}]");
            if (go.GetComponent<Button>() is Button button) notes.Append(button.interactable ? " [button]" : " [button, disabled]");
            // The image an Image shows (its override first): by its name, else by its size (a
            // preview's downloaded texture). A tour's overlays: what clicks reach, the colour of
            // their shapes; its videos and sounds.
            if (go.GetComponent<Image>()?.overrideSprite is Sprite sprite)
                notes.Append($" [image {(sprite.name != "" ? sprite.name : $"{sprite.rect.width}x{sprite.rect.height}")}]");
            var clickable = go.layer == LayerMask.NameToLayer("tourinteractable");
            if (clickable) notes.Append(" [clickable]");
            if ((clickable || go.layer == LayerMask.NameToLayer("tourignorecollider")) && go.GetComponent<MeshRenderer>()?.sharedMaterial?.color is Color c && c.a > 0)
                notes.Append(FormattableString.Invariant($" [colour {c.r:0.##} {c.g:0.##} {c.b:0.##} {c.a:0.##}]"));
            if (go.GetComponent<VideoPlayer>() is VideoPlayer video && (video.isPrepared || video.isPlaying))
                notes.Append(FormattableString.Invariant($" [video {(video.isPlaying ? "playing" : video.isPaused ? "paused" : "stopped")} {video.time:0.#} of {video.length:0.#} s]"));
            // Where the main camera looks while a tour plays on the monitor, in whole degrees.
            if (go.GetComponent<Camera>() is Camera camera && camera == Camera.main && GameObject.Find("PointTitle") != null)
            {
                var f = camera.transform.forward;
                notes.Append($" [heading {(int)Math.Round(Math.Atan2(f.x, f.z) * 180 / Math.PI + 360) % 360}, pitch {(int)Math.Round(Math.Asin(Math.Clamp(f.y, -1, 1)) * 180 / Math.PI)}]");
            }
            if (go.GetComponent<AudioSource>() is AudioSource sound && sound.clip != null) notes.Append($" [sound {(sound.isPlaying ? "playing" : "stopped")} {sound.clip.name}]");

            var children = new StringBuilder();
            var any = false;
            foreach (Transform child in t) any |= Describe(child, depth + 1, children, all);
            if (notes.Length == 0 && !any && !all) return false;
            sb.Append(' ', depth * 2).Append(go.name).Append(notes).AppendLine();
            sb.Append(children);
            return true;
        }
    }
}
