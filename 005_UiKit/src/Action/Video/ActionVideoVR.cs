/*
 * VR video view. After showing the texture, it sets the screen's distance from the video width,
 * then sizes the screen like the flat view.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UiKit.Action.Video
{
    public class ActionVideoVR : ActionVideoBase
    {
        [SerializeField] private Transform setZposition;
        [SerializeField] private Vector2Int minVideoSize = new Vector2Int(640, 480);
        [SerializeField] private float minDistance = 0.7f;
        [SerializeField] private float maxDistance = 1.5f;

        public override void Play()
        {
            base.Play();
            // Exceeding maxVideoSize on either side puts the screen at maxDistance; a width under
            // minVideoSize puts it at minDistance.
            if (videoPlayer.texture.width > maxVideoSize.x || videoPlayer.texture.height > maxVideoSize.y)
            {
                setZposition.localPosition = maxDistance * Vector3.forward;
            }
            else if (videoPlayer.texture.width < minVideoSize.x)
            {
                setZposition.localPosition = minDistance * Vector3.forward;
            }
            else
            {
                // Width 1003 gives (1003-640)/(1366-640) = 0.5, so the distance is halfway between
                // 0.7 and 1.5, which is 1.1.
                setZposition.localPosition =
                    Mathf.Lerp(
                        minDistance,
                        maxDistance,
                        (float)(videoPlayer.texture.width - minVideoSize.x) / (maxVideoSize.x - minVideoSize.x)) * Vector3.forward;
            }
            ToWindowScreeen();
        }
    }
}
