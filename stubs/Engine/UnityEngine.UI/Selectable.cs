// Stand-in for UnityEngine.UI.Selectable and Button: UI that can be selected (through the
// EventSystem) and pressed. A press (pointer click with the left button, or submit) invokes
// onClick only when the button is active and interactable, as in Unity.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition
        {
            None,
            ColorTint,
            SpriteSwap,
            Animation
        }

        protected enum SelectionState
        {
            Normal,
            Highlighted,
            Pressed,
            Selected,
            Disabled
        }

        private static readonly List<Selectable> selectables = new List<Selectable>();

        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;
        [SerializeField] private Transition m_Transition = Transition.ColorTint;
        [System.NonSerialized] private bool hasSelection;
        [System.NonSerialized] private bool isPointerInside;
        [System.NonSerialized] private bool isPointerDown;

        public static Selectable[] allSelectablesArray => selectables.ToArray();

        public static int allSelectableCount => selectables.Count;

        public bool interactable
        {
            get => m_Interactable;
            set => m_Interactable = value;
        }

        public Graphic targetGraphic
        {
            get => m_TargetGraphic;
            set => m_TargetGraphic = value;
        }

        public Image image
        {
            get => m_TargetGraphic as Image;
            set => m_TargetGraphic = value;
        }

        public Transition transition
        {
            get => m_Transition;
            set => m_Transition = value;
        }

        /// <summary>Interactable itself and allowed by the canvas groups above it.</summary>
        public virtual bool IsInteractable() => m_Interactable && gameObject != null && CanvasGroup.Allows(gameObject, false);

        protected SelectionState currentSelectionState =>
            !IsInteractable() ? SelectionState.Disabled :
            isPointerDown ? SelectionState.Pressed :
            hasSelection ? SelectionState.Selected :
            isPointerInside ? SelectionState.Highlighted : SelectionState.Normal;

        protected bool IsHighlighted() => IsActive() && IsInteractable() && isPointerInside && !isPointerDown;

        protected bool IsPressed() => IsActive() && IsInteractable() && isPointerDown;

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!selectables.Contains(this)) selectables.Add(this);
            if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject) hasSelection = true;
        }

        protected override void OnDisable()
        {
            selectables.Remove(this);
            isPointerDown = isPointerInside = hasSelection = false;
            base.OnDisable();
        }

        /// <summary>Makes this the EventSystem's selected object.</summary>
        public virtual void Select()
        {
            var system = EventSystem.current;
            if (system == null || system.alreadySelecting) return;
            system.SetSelectedGameObject(gameObject);
        }

        public virtual void OnSelect(BaseEventData eventData) => hasSelection = true;

        public virtual void OnDeselect(BaseEventData eventData) => hasSelection = false;

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (IsInteractable() && EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            isPointerDown = true;
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) isPointerDown = false;
        }

        public virtual void OnPointerEnter(PointerEventData eventData) => isPointerInside = true;

        public virtual void OnPointerExit(PointerEventData eventData) => isPointerInside = false;
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get => m_OnClick;
            set => m_OnClick = value;
        }

        private void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }

        /// <summary>A click with the left button presses the button.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            Press();
        }

        public virtual void OnSubmit(BaseEventData eventData) => Press();
    }
}
