// The start, part 3: what Unity's input and screen would do, as typed commands: show (the active UI
// tree with texts, input values and toggles; `show all` every active object), click <object, text
// or public handler>, type <object> <text>,
// key <KeyCode>, headset on|off. The frame loop and wait/quit are in Program.cs.
using System;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.XR;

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
                case "headset":
                    XRSettings.SimulateHeadset(arg == "on");
                    return "";
                default: return $"unknown command: {line}\n";
            }
        }

        private static GameObject[] Active() =>
            UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).ToArray();

        /// <summary>The active object of that name, else the one showing that text.</summary>
        public static GameObject Find(string name)
        {
            var all = Active();
            return all.FirstOrDefault(g => g.name == name)
                   ?? all.FirstOrDefault(g => Text(g) == name);
        }

        public static string Click(string name)
        {
            var go = Find(name);
            if (go == null) return Handler(name);
            var data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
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
            var tmp = go?.GetComponent<TMP_InputField>();
            if (tmp != null) tmp.TypeText(text);
            else if (go?.GetComponent<InputField>() is InputField field) field.TypeText(text);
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
            if (go.GetComponent<InputField>() is InputField input) notes.Append($" [input '{input.text}']");
            if (go.GetComponent<Toggle>() is Toggle toggle) notes.Append(toggle.isOn ? " [on]" : " [off]");
            if (go.GetComponent<Slider>() is Slider slider) notes.Append($" [slider {slider.value}]");
            if (go.GetComponent<Button>() is Button button) notes.Append(button.interactable ? " [button]" : " [button, disabled]");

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
