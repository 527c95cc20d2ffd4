// The start, part 4: the handlers the scene file wires to the controls (Unity's persistent
// listeners). A button, toggle, input field or dropdown of a scene object or a prefab keeps, as
// scene data, the public handler its event calls; a copy of the prefab calls its own copy's handler.
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    public class PersistentCall : MonoBehaviour
    {
        public Component target;
        public string method;
        public string uiEvent;

        /// <summary>The fixed argument set in the scene; else the event's own value is passed.</summary>
        public object argument;

        /// <summary>
        /// Wires the event of the object's control (a new button when it has none) to the handler.
        /// </summary>
        public static GameObject Wire(GameObject control, Component target, string method, string uiEvent = "onClick", object argument = null)
        {
            if (control.GetComponent<Selectable>() == null) control.AddComponent<Button>();
            var call = control.AddComponent<PersistentCall>();
            call.target = target;
            call.method = method;
            call.uiEvent = uiEvent;
            call.argument = argument;
            return control;
        }

        private void Awake()
        {
            var handler = target.GetType().GetMethod(method);
            void Call(object value) => handler.Invoke(target, handler.GetParameters().Length == 0 ? null : new[] { argument ?? value });
            switch (GetComponents<Component>().Select(c => c.GetType().GetProperty(uiEvent)?.GetValue(c)).First(e => e != null))
            {
                case UnityEvent click: click.AddListener(() => Call(null)); break;
                case UnityEvent<bool> toggle: toggle.AddListener(value => Call(value)); break;
                case UnityEvent<string> text: text.AddListener(value => Call(value)); break;
                case UnityEvent<float> slider: slider.AddListener(value => Call(value)); break;
            }
        }
    }
}
