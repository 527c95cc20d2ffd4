/*
 * Declares interactor contracts for streaming tour-launch intents and for observing or reading VR
 * mode.
 */
using UiKit.Base;
using System;

namespace UiKit.Action
{
    public interface IActionTourInteractor : IInteractor
    {
        IObservable<LaunchIntent> LauchTourAsObservable();
    }
    
    public interface IChangeModeInteractor
    {
        IObservable<bool> IsVRAsObservable();

        bool Get();
    }
}
