// Stand-in for the editing of an input field, which TMPro's TMP_InputField is made of: a
// text that fires onValueChanged on each change; selecting the field activates it,
// Return ends the edit with a submit, Escape cancels it back to the text it had, and deselecting
// ends the edit (onEndEdit), as in Unity. There is no keyboard: TypeText types characters.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>The stand-in's base of TMP_InputField (not a Unity type).</summary>
    public abstract class TextEntryBase : Selectable, IUpdateSelectedHandler, ISubmitHandler, IPointerClickHandler
    {
        internal enum Characters
        {
            Any,
            Integer,
            Decimal,
            Alphanumeric
        }

        [SerializeField] protected string m_Text = "";
        [System.NonSerialized] private bool focused;
        [System.NonSerialized] private string originalText = "";

        internal abstract Characters Allowed { get; }

        internal abstract bool MultiLineNewline { get; }

        internal abstract void RaiseValueChanged(string value);

        internal abstract void RaiseEndEdit(string value);

        internal virtual void RaiseSubmit(string value)
        {
        }

        internal virtual void RaiseSelect(string value)
        {
        }

        internal virtual void RaiseDeselect(string value)
        {
        }

        public string text
        {
            get => m_Text;
            set => SetText(value, true);
        }

        public bool wasCanceled { get; private set; }

        private string Filter(string value)
        {
            value = value ?? "";
            var result = new System.Text.StringBuilder();
            foreach (var ch in value)
            {
                if (Accepts(result.ToString(), ch)) result.Append(ch);
            }
            return result.ToString();
        }

        private bool Accepts(string before, char ch)
        {
            if (ch == '\n' && !MultiLineNewline) return false;
            switch (Allowed)
            {
                case Characters.Integer:
                    return char.IsDigit(ch) || ch == '-' && before.Length == 0;
                case Characters.Decimal:
                    return char.IsDigit(ch) || ch == '-' && before.Length == 0 || (ch == '.' || ch == ',') && before.IndexOf('.') < 0 && before.IndexOf(',') < 0;
                case Characters.Alphanumeric:
                    return char.IsLetterOrDigit(ch);
                default:
                    return true;
            }
        }

        private void SetText(string value, bool sendCallback)
        {
            var filtered = Filter(value);
            if (filtered == m_Text)
            {
                return;
            }
            m_Text = filtered;
            if (sendCallback) RaiseValueChanged(m_Text);
        }

        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable() || focused) return;
            focused = true;
            wasCanceled = false;
            originalText = m_Text;
        }

        public void DeactivateInputField()
        {
            if (!focused) return;
            focused = false;
            RaiseEndEdit(m_Text);
        }

        /// <summary>
        /// Stand-in only: types characters into the field as a keyboard would (activating it first);
        /// each accepted character changes the text and fires onValueChanged. '\n' ends a single-line edit.
        /// </summary>
        public void TypeText(string characters)
        {
            if (!IsActive() || !IsInteractable()) return;
            if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject != gameObject) Select();
            ActivateInputField();
            foreach (var ch in characters ?? "")
            {
                if (!focused) break;
                if (ch == '\n' && !MultiLineNewline)
                {
                    Finish(false);
                    break;
                }
                SetText(m_Text + ch, true);
            }
        }

        private void Finish(bool cancel)
        {
            if (cancel)
            {
                wasCanceled = true;
                SetText(originalText, true);
            }
            else
            {
                RaiseSubmit(m_Text);
            }
            DeactivateInputField();
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            RaiseSelect(m_Text);
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
            RaiseDeselect(m_Text);
        }

        /// <summary>While focused, Return (single line) submits and Escape cancels.</summary>
        public virtual void OnUpdateSelected(BaseEventData eventData)
        {
            if (!focused) return;
            if (!MultiLineNewline && (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))) Finish(false);
            else if (Input.GetKeyDown(KeyCode.Escape)) Finish(true);
            eventData.Use();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            if (!focused) ActivateInputField();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            ActivateInputField();
        }

        protected override void OnDisable()
        {
            DeactivateInputField();
            base.OnDisable();
        }
    }
}
