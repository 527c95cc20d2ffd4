// Stand-in for TMPro.TMP_InputField: an edited text with TMP's events (onValueChanged, onEndEdit,
// onSelect, onDeselect); the editing itself is the stand-in's TextEntryBase.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : TextEntryBase
    {
        public enum ContentType
        {
            Standard,
            Autocorrected,
            IntegerNumber,
            DecimalNumber,
            Alphanumeric,
            Name,
            EmailAddress,
            Password,
            Pin
        }

        public enum LineType
        {
            SingleLine,
            MultiLineSubmit,
            MultiLineNewline
        }

        public class OnChangeEvent : UnityEvent<string>
        {
        }

        public class SubmitEvent : UnityEvent<string>
        {
        }

        public class SelectionEvent : UnityEvent<string>
        {
        }

        [SerializeField] private ContentType m_ContentType = ContentType.Standard;
        /// <summary>
        /// lineType and onSubmit have no public property in this stub, unlike TMP_InputField, which
        /// exposes both.
        /// </summary>
        [SerializeField] private LineType m_LineType = LineType.SingleLine;
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] private SubmitEvent m_OnSubmit = new SubmitEvent();
        [SerializeField] private SelectionEvent m_OnSelect = new SelectionEvent();
        [SerializeField] private SelectionEvent m_OnDeselect = new SelectionEvent();

        public ContentType contentType
        {
            get => m_ContentType;
            set => m_ContentType = value;
        }

        public OnChangeEvent onValueChanged
        {
            get => m_OnValueChanged;
            set => m_OnValueChanged = value;
        }

        public SubmitEvent onEndEdit
        {
            get => m_OnEndEdit;
            set => m_OnEndEdit = value;
        }

        public SelectionEvent onSelect
        {
            get => m_OnSelect;
            set => m_OnSelect = value;
        }

        public SelectionEvent onDeselect
        {
            get => m_OnDeselect;
            set => m_OnDeselect = value;
        }

        /// <summary>
        /// Name and EmailAddress accept any character in this stub, unlike TMP, which limits them
        /// to name and email-address characters.
        /// </summary>
        internal override Characters Allowed =>
            m_ContentType == ContentType.IntegerNumber || m_ContentType == ContentType.Pin ? Characters.Integer :
            m_ContentType == ContentType.DecimalNumber ? Characters.Decimal :
            m_ContentType == ContentType.Alphanumeric ? Characters.Alphanumeric : Characters.Any;

        internal override bool MultiLineNewline => m_LineType == LineType.MultiLineNewline;

        internal override void RaiseValueChanged(string value) => m_OnValueChanged.Invoke(value);

        internal override void RaiseEndEdit(string value) => m_OnEndEdit.Invoke(value);

        internal override void RaiseSubmit(string value) => m_OnSubmit.Invoke(value);

        internal override void RaiseSelect(string value) => m_OnSelect.Invoke(value);

        internal override void RaiseDeselect(string value) => m_OnDeselect.Invoke(value);
    }
}
