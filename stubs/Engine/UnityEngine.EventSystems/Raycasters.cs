// Stand-in for UnityEngine.EventSystems.BaseRaycaster and PhysicsRaycaster: what lies under a screen point.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public abstract class BaseRaycaster : UIBehaviour
    {
        internal static readonly List<BaseRaycaster> Active = new List<BaseRaycaster>();

        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);

        public abstract Camera eventCamera { get; }

        public virtual int sortOrderPriority => int.MinValue;

        public virtual int renderOrderPriority => int.MinValue;

        public BaseRaycaster rootRaycaster
        {
            get
            {
                var found = GetComponentsInParent<BaseRaycaster>();
                return found.Length > 0 ? found[found.Length - 1] : this;
            }
        }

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

    /// <summary>Hits the colliders seen by the camera on its object, nearest first.</summary>
    [RequireComponent(typeof(Camera))]
    public class PhysicsRaycaster : BaseRaycaster
    {
        [SerializeField] protected LayerMask m_EventMask = -1;
        [SerializeField] protected int m_MaxRayIntersections;

        public override Camera eventCamera => GetComponent<Camera>();

        public int depth => eventCamera != null ? (int)eventCamera.depth : 0xFFFFFF;

        public int finalEventMask => eventCamera != null ? eventCamera.cullingMask & m_EventMask : -1;

        public LayerMask eventMask
        {
            get => m_EventMask;
            set => m_EventMask = value;
        }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var cam = eventCamera;
            if (cam == null) return;
            var ray = cam.ScreenPointToRay(eventData.position);
            var hits = Physics.RaycastAll(ray, cam.farClipPlane - cam.nearClipPlane, finalEventMask).OrderBy(h => h.distance);
            foreach (var hit in hits)
            {
                resultAppendList.Add(new RaycastResult
                {
                    gameObject = hit.collider.gameObject,
                    module = this,
                    distance = hit.distance,
                    worldPosition = hit.point,
                    worldNormal = hit.normal,
                    screenPosition = eventData.position,
                    index = resultAppendList.Count
                });
            }
        }
    }
}
