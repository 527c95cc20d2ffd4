/*
 * Volume contract: observe the integer volume or set it.
 */
using System;

namespace UiKit.Action.Video
{
    public interface IVolumeInteractor : Base.IInteractor
    {
        IObservable< int > VolumeAsObservable();

        void SetVolume( int value );
    }
}
