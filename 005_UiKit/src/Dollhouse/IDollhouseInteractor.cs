/*
 * Streams whether the player is currently in dollhouse view.
 */
using UiKit.Base;
using System;

namespace UiKit.Dollhouse
{
    public interface IDollhouseInteractor : IInteractor
    {
        IObservable<bool> IsInDollhouseAsObservable();
    }
}
