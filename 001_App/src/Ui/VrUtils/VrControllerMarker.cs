/*
 * Scene marker that exposes the left and right VrController references, assigned in the inspector,
 * as read-only properties.
 */
using UnityEngine;
using App.Gateways.VrStuff;

namespace App.Ui.VrUtils {

    public class VrControllerMarker : MonoBehaviour {
        [SerializeField] private VrController left;
        [SerializeField] private VrController right;

        public VrController Left {
            get { return left; }
        }

        public VrController Right {
            get { return right; }
        }
    }
}
