/*
 * Streams a flag that tells the block view whether to show.
 */
using UiKit.Base;
using System;

namespace UiKit.Block
{
    public interface IBlockInteractor : IInteractor
    {
        IObservable<bool> ObserveShowBlock();
    }
}
