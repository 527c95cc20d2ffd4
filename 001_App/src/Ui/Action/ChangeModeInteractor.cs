using System;
using App.Gateways.TourLauncher;
using UiKit.Action;
using UniRx;

namespace App.Ui.Action
{
    /// <summary>
    /// The display mode as the tour's views need it: in the headset (VR) or on the monitor, as the
    /// manipulating manager has switched it. The stream sends the current mode, then each change.
    /// </summary>
    public class ChangeModeInteractor : IChangeModeInteractor
    {
        private readonly ManipulatingManager manipulatingManager;

        public ChangeModeInteractor(ManipulatingManager manipulatingManager) => this.manipulatingManager = manipulatingManager;

        public IObservable<bool> IsVRAsObservable() => manipulatingManager.ObserveEveryValueChanged(m => m.IsVr);

        public bool Get() => manipulatingManager.IsVr;
    }
}
