/*
 * Immutable state of the video popup: mode, video path or URL, position and tour. Each CreateState
 * copies a previous state and replaces one part. The empty state is flat mode with no video, no
 * tour and a zero position.
 */
using UiKit.Base;
using UnityEngine;

namespace UiKit.Action.Video
{
    public class ActionVideoState : IState
    {
        public readonly bool IsVR;
        public readonly string Video;
        public readonly Core.ITourObject TourObject;
        public readonly Vector3 Position;

        private ActionVideoState(bool isVR, string video, Vector3 position, Core.ITourObject tourObject)
        {
            IsVR = isVR;
            Video = video;
            Position = position;
            TourObject = tourObject;
        }

        public static ActionVideoState CreateEmptyState()
        {
            return new ActionVideoState(false, null, Vector3.zero, null);
        }

        public static ActionVideoState CreateState(string video, Vector3 position, ActionVideoState value)
            => new ActionVideoState(value.IsVR, video, position, value.TourObject);

        public static ActionVideoState CreateState(Core.ITourObject tourObject, ActionVideoState value)
            => new ActionVideoState(value.IsVR, value.Video, value.Position, tourObject);
        /// <summary>
        /// Changing mode clears the video and its position, so a video open in one mode is not
        /// carried into the other.
        /// </summary>
        public static ActionVideoState CreateState(bool isVR, ActionVideoState value)
            => new ActionVideoState(isVR, null, Vector3.zero, value.TourObject);
    }
}
