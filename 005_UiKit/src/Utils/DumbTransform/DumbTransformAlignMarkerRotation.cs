/*
 * Declares no members, so attaching it adds only its type to a GameObject.
 */
using UnityEngine;

namespace UiKit.Utils.DumbTransform
{
    public class DumbTransformAlignMarkerRotation : MonoBehaviour
    {
        
    }
}
