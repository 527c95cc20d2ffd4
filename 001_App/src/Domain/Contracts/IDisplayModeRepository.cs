/*
 * Storage contract for the current display mode: read it, set it, or observe how it changes.
 */
using System;
using App.Domain.UseCases;

namespace App.Domain.Contracts
{
    public interface IDisplayModeRepository
    {
        IObservable< ChangeDisplayMode.DisplayMode > Observe();
        
        ChangeDisplayMode.DisplayMode Get();
        
        void Set(ChangeDisplayMode.DisplayMode displayMode);
    }
}
