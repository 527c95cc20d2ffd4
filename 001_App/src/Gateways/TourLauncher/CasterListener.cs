using App.Gateways.TourLauncher.Reticle;
using HTC.UnityPlugin.Pointer3D;
using UnityEngine;
using UnityEngine.EventSystems;

namespace App.Gateways.TourLauncher
{
    /// <summary>
    /// Each frame reads the pointer's first hit, moves the reticle there and tracks whether it lies
    /// on UI.
    /// </summary>
    public class CasterListener : MonoBehaviour
    {
        public Pointer3DRaycaster raycaster;
        public ReticleController  reticleController;

        private Vector3 point;

        public Vector3 Point => point;

        private GameObject hit;

        
        [SerializeField]
        private LayerMask uiLayer;
        private bool overUiBuffer;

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
                reticleController.Deactivate();
                return;
            }

            
            CalcSize();
            reticleController.Handle(req.worldPosition, req.worldNormal);
        }

        private void CalcSize()
        {
            bool overUi = IsOverUI();
            // Scale is set only when the UI state changes, not every frame.
            if (overUiBuffer == overUi) return;
            reticleController.View.Scale = overUi ? 0.03f : 0.3f;
            overUiBuffer                 = overUi;
        }
    }
}
