// Stand-in for UnityEngine.EventSystems.EventSystem: the current selection, ray casts through the
// scene's raycasters, and the input module that it runs each frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> enabledSystems = new List<EventSystem>();
        [System.NonSerialized] private GameObject selected;
        [System.NonSerialized] private bool selecting;

        [SerializeField] private bool m_sendNavigationEvents = true;

        /// <summary>The enabled event system that was enabled last.</summary>
        public static EventSystem current
        {
            get => enabledSystems.Count > 0 ? enabledSystems[enabledSystems.Count - 1] : null;
            set
            {
                if (value == null || !enabledSystems.Remove(value)) return;
                enabledSystems.Add(value);
            }
        }

        public bool sendNavigationEvents
        {
            get => m_sendNavigationEvents;
            set => m_sendNavigationEvents = value;
        }

        public GameObject currentSelectedGameObject => selected;

        public bool alreadySelecting => selecting;

        /// <summary>The first enabled input module on this object.</summary>
        public BaseInputModule currentInputModule => GetComponents<BaseInputModule>().FirstOrDefault(m => m.isActiveAndEnabled);

        protected override void OnEnable()
        {
            base.OnEnable();
            enabledSystems.Remove(this);
            enabledSystems.Add(this);
        }

        protected override void OnDisable()
        {
            enabledSystems.Remove(this);
            base.OnDisable();
        }

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));

        /// <summary>Deselects the old selection (OnDeselect) and selects the new one (OnSelect).</summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (selecting)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }
            selecting = true;
            try
            {
                if (selected == this.selected) return;
                ExecuteEvents.Execute(this.selected, pointer, ExecuteEvents.deselectHandler);
                this.selected = selected;
                ExecuteEvents.Execute(selected, pointer, ExecuteEvents.selectHandler);
            }
            finally
            {
                selecting = false;
            }
        }

        /// <summary>
        /// Hits of every active raycaster of the scene at the pointer's position, top-most first:
        /// overlay canvases above the others, higher sorting order first, then later-drawn graphics,
        /// then nearer hits.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (var raycaster in BaseRaycaster.Active.ToList())
            {
                if (raycaster == null || !raycaster.IsActive()) continue;
                raycaster.Raycast(eventData, raycastResults);
            }
            var ordered = raycastResults
                .Select((r, i) => (r, i))
                .OrderByDescending(p => p.r.module != null ? p.r.module.sortOrderPriority : int.MinValue)
                .ThenByDescending(p => p.r.module != null ? p.r.module.renderOrderPriority : int.MinValue)
                .ThenByDescending(p => p.r.sortingOrder)
                .ThenByDescending(p => p.r.depth)
                .ThenBy(p => p.r.distance)
                .ThenBy(p => p.i)
                .Select(p => p.r)
                .ToList();
            raycastResults.Clear();
            raycastResults.AddRange(ordered);
        }

        /// <summary>Whether the mouse pointer is over an object that a raycaster hits.</summary>
        public bool IsPointerOverGameObject() => IsPointerOverGameObject(-1);

        public bool IsPointerOverGameObject(int pointerId)
        {
            var module = currentInputModule;
            if (module != null) return module.IsPointerOverGameObject(pointerId);
            var results = new List<RaycastResult>();
            RaycastAll(new PointerEventData(this) { position = Input.mousePosition }, results);
            return results.Count > 0;
        }

        /// <summary>Runs the input module once a frame.</summary>
        protected virtual void Update()
        {
            if (current != this) return;
            currentInputModule?.Process();
        }

        public override string ToString() => $"<b>Selected:</b>{currentSelectedGameObject}";
    }
}
