/*
 * Intents the video popup accepts; Close carries no data.
 */
using UiKit.Base;

namespace UiKit.Action.Video
{
    public abstract class ActionVideoIntent : IIntent 
    {
        public class Close : ActionVideoIntent { }
    }
}
