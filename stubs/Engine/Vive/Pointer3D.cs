// Stand-in for HTC Vive Input Utility's 3D pointer raycasters (HTC.UnityPlugin.Pointer3D:
// BaseFallbackCamRaycaster, BaseMultiMethodRaycaster, Pointer3DRaycaster; ViveRaycaster in
// HTC.UnityPlugin.Vive). The pointer casts a ray from its transform along its forward direction
// against the scene's colliders (Physics), from NearDistance to FarDistance; the host or a test may
// instead say what it points at with SimulateHit. World-space canvases are not hit (no graphic
// raycast), and the mouse-driven EventSystem does not use these raycasters (Raycast(eventData, …)
// adds nothing), as VIU keeps its pointers to its own input module: here a ViveRaycaster sends the
// pointer events itself, its hand's trigger pressing and releasing what it points at.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace HTC.UnityPlugin.Pointer3D
{
    public abstract class BaseFallbackCamRaycaster : BaseRaycaster
    {
        [SerializeField] private float nearDistance;
        [SerializeField] private float farDistance = 20f;

        public float NearDistance
        {
            get => nearDistance;
            set => nearDistance = Mathf.Max(0f, value);
        }

        public float FarDistance
        {
            get => farDistance;
            set => farDistance = Mathf.Max(0f, value);
        }

        /// <summary>There is no fallback camera here.</summary>
        public override Camera eventCamera => null;

        /// <summary>Screen-pointer raycasts (mouse, EventSystem) do not go through 3D pointers.</summary>
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
        }
    }

    public abstract class BaseMultiMethodRaycaster : BaseFallbackCamRaycaster
    {
    }

    public class Pointer3DRaycaster : BaseMultiMethodRaycaster
    {
        [SerializeField] private LayerMask raycastMask = -1;

        private bool simulated;
        private GameObject simulatedTarget;
        private Vector3 simulatedPoint;
        private Vector3 simulatedNormal;

        /// <summary>
        /// What the pointer hits now, nearest first: the simulated hit if one is set, else the first
        /// collider along the ray. Not valid (isValid false) when nothing is hit.
        /// </summary>
        public RaycastResult FirstRaycastResult()
        {
            var origin = transform.position;
            if (simulated)
            {
                var distance = Vector3.Distance(origin, simulatedPoint);
                if (simulatedTarget == null || distance > FarDistance) return default;
                return new RaycastResult
                {
                    gameObject = simulatedTarget,
                    module = this,
                    distance = distance,
                    worldPosition = simulatedPoint,
                    worldNormal = simulatedNormal
                };
            }
            var direction = transform.forward;
            var start = origin + direction * NearDistance;
            var hit = Physics.RaycastAll(new Ray(start, direction), FarDistance - NearDistance, raycastMask)
                .Where(h => h.collider != null)
                .OrderBy(h => h.distance)
                .FirstOrDefault();
            if (hit.collider == null) return default;
            return new RaycastResult
            {
                gameObject = hit.collider.gameObject,
                module = this,
                distance = hit.distance + NearDistance,
                worldPosition = hit.point,
                worldNormal = hit.normal
            };
        }

        // ----- Device side: the host or a test says what the pointer points at ------------------

        /// <summary>From now on the pointer hits this object at this point.</summary>
        public void SimulateHit(GameObject target, Vector3 worldPosition, Vector3 worldNormal)
        {
            simulated = true;
            simulatedTarget = target;
            simulatedPoint = worldPosition;
            simulatedNormal = worldNormal;
        }
    }
}

namespace HTC.UnityPlugin.Vive
{
    /// <summary>A 3D pointer held by one controller; viveRole says which hand's buttons drive it.</summary>
    public class ViveRaycaster : Pointer3D.Pointer3DRaycaster
    {
        [SerializeField] private ViveRoleProperty m_viveRole = ViveRoleProperty.New(HandRole.RightHand);

        public ViveRoleProperty viveRole => m_viveRole;

        private PointerEventData pressed;

        /// <summary>The trigger goes down on the hit (down), and up where it went down (up; click if still hit).</summary>
        protected virtual void Update()
        {
            var hand = m_viveRole.handRole;
            var hit = FirstRaycastResult();
            if (ViveInput.GetPressDown(hand, ControllerButton.Trigger) && hit.isValid)
            {
                pressed = new PointerEventData(EventSystem.current) { pointerPressRaycast = hit, pointerCurrentRaycast = hit };
                pressed.pointerPress = ExecuteEvents.ExecuteHierarchy(hit.gameObject, pressed, ExecuteEvents.pointerDownHandler)
                                       ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(hit.gameObject);
            }
            if (!ViveInput.GetPressUp(hand, ControllerButton.Trigger) || pressed?.pointerPress == null) return;
            ExecuteEvents.Execute(pressed.pointerPress, pressed, ExecuteEvents.pointerUpHandler);
            if (ExecuteEvents.GetEventHandler<IPointerClickHandler>(hit.gameObject) == pressed.pointerPress)
                ExecuteEvents.Execute(pressed.pointerPress, pressed, ExecuteEvents.pointerClickHandler);
            pressed = null;
        }
    }
}
