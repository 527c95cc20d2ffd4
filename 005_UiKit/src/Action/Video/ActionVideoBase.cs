/*
 * Base for the video views. It decides whether a view plays in the current mode, shows the
 * VideoPlayer texture on a RawImage, and fits that image within maxVideoSize. Subclasses extend
 * Play and Stop.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace UiKit.Action.Video
{
    public class ActionVideoBase: MonoBehaviour
    {
        [SerializeField] private bool playTvMmode;
        [SerializeField] private bool playVrMode;
        [SerializeField] protected Vector2Int maxVideoSize = new Vector2Int(1366, 768);
        [SerializeField] protected VideoPlayer videoPlayer;
        [SerializeField] protected RawImage image;

        public bool CanPlay(bool isVRmode)
        {
            // && binds tighter than ||, so a view plays in flat mode when playTvMmode is set and
            // in VR mode when playVrMode is set.
            return playTvMmode && !isVRmode || playVrMode && isVRmode;
        }

        public virtual void Play()
        {
            image.texture = videoPlayer.texture;
        }

        public virtual void Stop()
        {
        }

        public virtual void ToWindowScreeen()
        {
            var size = ScaleResolution(
                    videoPlayer.texture.width,
                    videoPlayer.texture.height,
                    maxVideoSize.x,
                    maxVideoSize.y,
                    false);

            var rect = image.GetComponent<RectTransform>();
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x);
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);
        }

        protected Vector2Int ScaleResolution(int width, int height, int maxWidth, int maxHeight, bool forceToStretch)
        {
            // A video smaller than the box on both sides keeps its own size unless forceToStretch
            // is set.
            if (!forceToStretch && width < maxWidth && height < maxHeight)
            {
                return new Vector2Int(width, height);
            }

            // Integer math truncates: 1920x1080 into 1366x768 gives 1366*1080/1920 = 768, which is
            // not below 768, so the height branch returns 768*1920/1080 = 1365 by 768.
            if (maxWidth * height / width < maxHeight)
            {
                return new Vector2Int(maxWidth, maxWidth * height / width);
            }

            return new Vector2Int(maxHeight * width / height, maxHeight);
        }
    }
}
