/*
 * Streams the title string shown by the control-player UI.
 */
using UiKit.Base;
using System;

namespace UiKit.ControlPlayer
{
    public interface IControlPlayerInteractor : IInteractor
    {
        IObservable<string> TitleAsObservable();
    }
}
