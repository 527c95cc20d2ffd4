/*
 * Unity test behaviour that holds a FloorSelector assigned in the inspector and checks the Z key
 * each frame.
 */
#pragma warning disable 649

using App.Presentation.Minimap;
using UnityEngine;

namespace Tests.MinimapTest
{
    public class FloorsTestBehaviour : MonoBehaviour
    {
        [SerializeField]
        private FloorSelector floorSelector;

        private void Start()
        {
        }

        private void Update()
        {
            // GetKeyDown is true only on the one frame in which the key goes down.
            if (Input.GetKeyDown(KeyCode.Z))
            {
            }
        }
    }
}
