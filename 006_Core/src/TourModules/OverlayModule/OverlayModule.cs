using System.Collections.Generic;
using UniRx;

namespace Core.TourModules.OverlayModule
{
    /// <summary>
    /// Hands the overlays of the running tour, by id, to those who show them.
    /// </summary>
    public interface IOverlayController
    {
        /// <summary>Null: no tour, no overlays.</summary>
        void ChangeOverlay(Dictionary<string, Overlay> overlays);
    }

    public class OverlayController : IOverlayController
    {
        /// <summary>The running tour's overlays; null without one.</summary>
        public readonly ReactiveProperty<Dictionary<string, Overlay>> Overlays = new ReactiveProperty<Dictionary<string, Overlay>>();

        public void ChangeOverlay(Dictionary<string, Overlay> overlays) => Overlays.Value = overlays;
    }

    public class OverlayModule : ControllerModule<Dictionary<string, Overlay>>
    {
        public OverlayModule(Dictionary<string, Overlay> overlays, IOverlayController controller)
            : base(overlays, controller.ChangeOverlay)
        {
        }
    }
}
