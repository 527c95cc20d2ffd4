/*
 * Immutable state carrying the volume integer; because the constructor is private, instances come
 * only from ChangeVolumeValue.
 */
using Core.TourModules.AudioModule;
using UiKit.Base;

namespace UiKit.Action.Video
{
    public class VolumeSliderState: IState
    {
        public readonly AudioModule AudioModule;
        public readonly int Volume;
        private VolumeSliderState(int volume)
        {
            Volume = volume;
        }

        public static VolumeSliderState ChangeVolumeValue(int volumeValue)
        {
            return new VolumeSliderState(volumeValue);
        }
    }
}
