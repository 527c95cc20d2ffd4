/*
 * Click activates every object in show and then deactivates every object in hide. An object listed
 * in both therefore ends up inactive.
 */
using UnityEngine;

namespace UiKit.Utils
{
    public class ShowHideObjOnClick : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] show;
        [SerializeField]
        private GameObject[] hide;
        
        public void Click()
        {
            foreach (GameObject go in show)
            {
                go.SetActive(true);
            }

            foreach (GameObject go in hide)
            {
                go.SetActive(false);
            }
        }
    }
}
