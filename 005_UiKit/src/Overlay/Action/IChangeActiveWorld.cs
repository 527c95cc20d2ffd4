/*
 * Sets an overlay element's active colour state for VR mode.
 */
using System;

namespace UiKit.Overlay.Action
{
    public interface IChangeActiveWorld
    {
        void SetActiveColorVR(bool active);
    }
}
