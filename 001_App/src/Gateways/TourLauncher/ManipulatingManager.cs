using UnityEngine;

namespace App.Gateways.TourLauncher
{
    /// <summary>
    /// Switches the user between the monitor rig (mouse and screen) and the headset rig (VR
    /// controllers), and shows the headset's reticle.
    /// </summary>
    public class ManipulatingManager : MonoBehaviour
    {
        [SerializeField] private GameObject tvRig;
        [SerializeField] private GameObject vrRig;
        [SerializeField] private GameObject reticle;

        private bool reticleEnabled;

        public bool IsVr => vrRig.activeSelf;

        public void Switch()
        {
            var toVr = !IsVr;
            tvRig.SetActive(!toVr);
            vrRig.SetActive(toVr);
            reticle.SetActive(toVr && reticleEnabled);
        }

        public void EnableReticle()
        {
            reticleEnabled = true;
            reticle.SetActive(IsVr);
        }

        public void DisableReticle()
        {
            reticleEnabled = false;
            reticle.SetActive(false);
        }
    }
}
