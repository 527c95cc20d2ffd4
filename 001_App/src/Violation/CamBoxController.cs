/*
 * Drives several CamBox instances at once: each To method starts the same transition on every box
 * and completes when all of them finish.
 */
using System.Linq;
using UniRx.Async;
using UnityEngine;

namespace App.Violation
{
    public class CamBoxController : MonoBehaviour
    {
        [SerializeField] private CamBox[] camboxes;
        
        /// <summary>
        /// All returns true for an empty array, so a controller with no boxes counts as ready.
        /// </summary>
        public bool IsCubemapReady => camboxes.All(box => box.IsCubemapReady);

        [ContextMenu("ToBlack")]
        public UniTask ToBlack()
        {
            return UniTask.WhenAll(camboxes.Select(box => box.To(CamBox.BoxState.Black)));
        }
        
        [ContextMenu("ToCubemap")]
        public UniTask ToCubemap()
        {
            return UniTask.WhenAll(camboxes.Select(box => box.To(CamBox.BoxState.Cubemap)));
        }

        [ContextMenu("ToClear")]
        public UniTask ToClear()
        {
            return UniTask.WhenAll(camboxes.Select(box => box.To(CamBox.BoxState.Clear)));
        }
    }
}
