// Stand-in for UnityEngine.EventSystems.BaseRaycaster: what lies under a screen point.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class BaseRaycaster : UIBehaviour
    {
        internal static readonly List<BaseRaycaster> Active = new List<BaseRaycaster>();

        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);

        public abstract Camera eventCamera { get; }

        public virtual int sortOrderPriority => int.MinValue;

        public virtual int renderOrderPriority => int.MinValue;

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!Active.Contains(this)) Active.Add(this);
        }

        protected override void OnDisable()
        {
            Active.Remove(this);
            base.OnDisable();
        }

        public override string ToString() => $"Name: {gameObject}\neventCamera: {eventCamera}\nsortOrderPriority: {sortOrderPriority}\nrenderOrderPriority: {renderOrderPriority}";
    }
}
