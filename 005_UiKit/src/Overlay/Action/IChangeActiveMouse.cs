/*
 * Sets an overlay element's active colour state for TV mode.
 */
using System;

namespace UiKit.Overlay.Action
{
    public interface IChangeActiveMouse
    {
        void SetActiveColorTV(bool active);
    }
}
