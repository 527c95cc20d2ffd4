// Stand-in for UnityEngine.EventSystems' input modules: StandaloneInputModule turns the (simulated)
// mouse and keys of Input into UI events each frame, as Unity's does: enter/exit as the pointer
// moves, down/up/click on presses, selection, update-selected, submit (Return, keypad Enter, Space)
// and cancel (Escape) to the selected object.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    [RequireComponent(typeof(EventSystem))]
    public abstract class BaseInputModule : UIBehaviour
    {
        public EventSystem eventSystem => GetComponent<EventSystem>();

        public abstract void Process();

        public virtual bool IsPointerOverGameObject(int pointerId) => false;

        protected static RaycastResult FindFirstRaycast(List<RaycastResult> candidates) =>
            candidates.FirstOrDefault(c => c.gameObject != null);
    }

    public abstract class PointerInputModule : BaseInputModule
    {
        public const int kMouseLeftId = -1;
        public const int kMouseRightId = -2;
        public const int kMouseMiddleId = -3;

        protected readonly Dictionary<int, PointerEventData> m_PointerData = new Dictionary<int, PointerEventData>();

        protected PointerEventData GetPointerData(int id)
        {
            if (!m_PointerData.TryGetValue(id, out var data)) m_PointerData[id] = data = new PointerEventData(eventSystem) { pointerId = id };
            return data;
        }

        public override bool IsPointerOverGameObject(int pointerId)
        {
            if (pointerId < 0) pointerId = kMouseLeftId;
            return m_PointerData.TryGetValue(pointerId, out var data) && data.pointerEnter != null;
        }

        /// <summary>Sends exit to the old hovered chain and enter to the new one (objects and their ancestors).</summary>
        protected void HandlePointerExitAndEnter(PointerEventData data, GameObject newEnterTarget)
        {
            if (data.pointerEnter == newEnterTarget) return;
            var newChain = Chain(newEnterTarget);
            foreach (var old in data.hovered.ToList())
            {
                if (newChain.Contains(old)) continue;
                ExecuteEvents.Execute(old, data, ExecuteEvents.pointerExitHandler);
                data.hovered.Remove(old);
            }
            data.pointerEnter = newEnterTarget;
            foreach (var go in newChain)
            {
                if (data.hovered.Contains(go)) continue;
                ExecuteEvents.Execute(go, data, ExecuteEvents.pointerEnterHandler);
                data.hovered.Add(go);
            }
        }

        private static List<GameObject> Chain(GameObject go)
        {
            var chain = new List<GameObject>();
            for (var t = go != null ? go.transform : null; t != null; t = t.parent) chain.Add(t.gameObject);
            return chain;
        }
    }

    public class StandaloneInputModule : PointerInputModule
    {
        /// <summary>
        /// Submit comes from these fixed keys, and cancel from Escape, in this stub, unlike Unity,
        /// whose module reads the Submit and Cancel buttons of the input manager.
        /// </summary>
        private static readonly KeyCode[] submitKeys = { KeyCode.Return, KeyCode.KeypadEnter, KeyCode.Space };

        public override void Process()
        {
            var system = eventSystem;
            if (system == null) return;
            var used = SendUpdateEventToSelectedObject();
            // Here submit and cancel are sent before mouse processing, and no move event is sent,
            // unlike Unity, which processes touch or mouse first and then sends move and, if that
            // is unused, submit.
            if (system.sendNavigationEvents && !used) SendSubmitEventToSelectedObject();
            ProcessMouseEvent();
        }

        protected bool SendUpdateEventToSelectedObject()
        {
            var selected = eventSystem.currentSelectedGameObject;
            if (selected == null) return false;
            var data = new BaseEventData(eventSystem);
            ExecuteEvents.Execute(selected, data, ExecuteEvents.updateSelectedHandler);
            return data.used;
        }

        protected bool SendSubmitEventToSelectedObject()
        {
            var selected = eventSystem.currentSelectedGameObject;
            if (selected == null) return false;
            var data = new BaseEventData(eventSystem);
            if (submitKeys.Any(Input.GetKeyDown)) ExecuteEvents.Execute(selected, data, ExecuteEvents.submitHandler);
            if (Input.GetKeyDown(KeyCode.Escape)) ExecuteEvents.Execute(selected, data, ExecuteEvents.cancelHandler);
            return data.used;
        }

        /// <summary>
        /// This stub handles no touch, drag, drop or scroll events, and dragging stays false,
        /// unlike Unity's module, which sends them.
        /// </summary>
        protected void ProcessMouseEvent()
        {
            var position = (Vector2)Input.mousePosition;
            var left = GetPointerData(kMouseLeftId);
            left.delta = position - left.position;
            left.position = position;
            var results = new List<RaycastResult>();
            eventSystem.RaycastAll(left, results);
            var hit = FindFirstRaycast(results);
            foreach (var id in new[] { kMouseLeftId, kMouseRightId, kMouseMiddleId })
            {
                var data = GetPointerData(id);
                data.position = position;
                data.delta = left.delta;
                data.pointerCurrentRaycast = hit;
                data.button = id == kMouseLeftId ? PointerEventData.InputButton.Left : id == kMouseRightId ? PointerEventData.InputButton.Right : PointerEventData.InputButton.Middle;
            }
            HandlePointerExitAndEnter(left, hit.gameObject);
            GetPointerData(kMouseRightId).pointerEnter = left.pointerEnter;
            GetPointerData(kMouseMiddleId).pointerEnter = left.pointerEnter;
            for (var button = 0; button < 3; button++)
            {
                var data = GetPointerData(-1 - button);
                if (Input.GetMouseButtonDown(button)) Press(data, hit.gameObject);
                if (Input.GetMouseButtonUp(button)) Release(data, hit.gameObject);
            }
        }

        private void Press(PointerEventData data, GameObject over)
        {
            data.eligibleForClick = true;
            data.delta = Vector2.zero;
            data.dragging = false;
            data.pressPosition = data.position;
            data.pointerPressRaycast = data.pointerCurrentRaycast;
            var selectHandler = ExecuteEvents.GetEventHandler<ISelectHandler>(over);
            if (selectHandler != eventSystem.currentSelectedGameObject) eventSystem.SetSelectedGameObject(null, data);
            var pressed = ExecuteEvents.ExecuteHierarchy(over, data, ExecuteEvents.pointerDownHandler);
            if (pressed == null) pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            var now = Time.unscaledTime;
            data.clickCount = pressed == data.lastPress && now - data.clickTime < 0.3f ? data.clickCount + 1 : 1;
            data.clickTime = now;
            data.pointerPress = pressed;
            data.rawPointerPress = over;
        }

        private void Release(PointerEventData data, GameObject over)
        {
            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            var clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            if (data.pointerPress != null && data.pointerPress == clickHandler && data.eligibleForClick)
            {
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
            }
            data.eligibleForClick = false;
            data.pointerPress = null;
            data.rawPointerPress = null;
        }
    }
}
