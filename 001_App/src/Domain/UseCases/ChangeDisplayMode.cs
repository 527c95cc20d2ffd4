/*
 * Use case that switches between VR and TV display modes and refuses VR when no headset is
 * present. It also declares the DisplayMode enum that the repository and readers share.
 */
using App.Domain.Contracts;
using App.Gateways;

namespace App.Domain.UseCases
{
    public class ChangeDisplayMode
    {
        private readonly HasHeadsetRepository hasHeadsetRepository;
        private readonly IDisplayModeRepository displayModeRepository;

        public ChangeDisplayMode(HasHeadsetRepository hasHeadsetRepository, 
            IDisplayModeRepository displayModeRepository)
        {
            this.hasHeadsetRepository = hasHeadsetRepository;
            this.displayModeRepository = displayModeRepository;
        }

        public void Execute(DisplayMode displayMode)
        {
            // A value outside the two enum cases matches no branch, so nothing is stored.
            switch (displayMode)
            {
                case DisplayMode.VrMode:
                {
                    // A VR request without a headset is dropped silently and the stored mode stays
                    // as it was.
                    if (!hasHeadsetRepository.Has)
                        return;
                    displayModeRepository.Set(DisplayMode.VrMode);
                    break;
                }
                case DisplayMode.TvMode:
                {
                    displayModeRepository.Set(DisplayMode.TvMode);
                    break;
                }
            }
        }
        
        public enum DisplayMode
        {
            VrMode,
            TvMode
        }
    }
}
