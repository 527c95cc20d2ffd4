using HTC.UnityPlugin.Pointer3D;
using UiKit.Reticle;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace App.Gateways.TourLauncher
{
    /// <summary>
    /// Each frame reads the pointer's first hit, moves the reticle there and tracks whether it lies
    /// on UI (the reticle takes its size over UI from the hit's layer).
    /// </summary>
    public class CasterListener : MonoBehaviour
    {
        public Pointer3DRaycaster raycaster;
        [Inject] private ReticlePresenter reticleController;

        private Vector3 point;

        public Vector3 Point => point;

        private GameObject hit;

        
        [SerializeField]
        private LayerMask uiLayer;

        public bool IsOverUI()
        {
            // Matches only when uiLayer holds exactly the hit object's layer and no other bits.
            return hit != null && (1 << hit.layer) == (int) uiLayer;
        }


        private void Start()
        {
            raycaster.FarDistance = 1500;
        }

        protected virtual void LateUpdate()
        {
            var req = raycaster.FirstRaycastResult();
            point  = req.worldPosition;
            hit    = req.gameObject;
            if (!req.isValid)
            {
                reticleController.Dispatch(new ReticleIntent.DisableReticle());
                return;
            }

            var on = IsOverUI() ? ReticleState.ReticleObject.worldUI : ReticleState.ReticleObject.world;
            reticleController.Dispatch(new ReticleIntent.ChangePosition(req.worldPosition, req.worldNormal, on, true, hit.layer));
        }
    }
}
