using UiKit.Reticle;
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
        [SerializeField] private ReticleView reticle;

        private bool reticleEnabled;

        public bool IsVr => vrRig.activeSelf;

        private void Awake() => reticle.Show();

        public void Switch()
        {
            var toVr = !IsVr;
            tvRig.SetActive(!toVr);
            vrRig.SetActive(toVr);
            reticle.gameObject.SetActive(toVr && reticleEnabled);
        }

        public void EnableReticle()
        {
            reticleEnabled = true;
            reticle.gameObject.SetActive(IsVr);
        }

        public void DisableReticle()
        {
            reticleEnabled = false;
            reticle.gameObject.SetActive(false);
        }
    }
}
