using UiKit.Base;
using System;

namespace UiKit.Fade
{
    /// <summary>
    /// Closes a view and streams the views being closed.
    /// </summary>
    public interface IFadeInteractor : IInteractor
    {
        void CloseWindow(BaseView view);
        IObservable<BaseView> GetBaseViewAsObservable();
    }
}
