/*
 * Close, the only nested intent, makes the presenter hide the popup.
 */
using UiKit.Base;

namespace UiKit.Action.Popup
{
    public abstract class ActionPopupIntent
        : IIntent
    {
        public class Close : ActionPopupIntent { }
    }
}
