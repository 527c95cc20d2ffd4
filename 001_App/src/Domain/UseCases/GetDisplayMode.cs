/*
 * Read-only use case over the display mode repository that gives callers the current mode or a
 * stream of its changes, without exposing Set.
 */
using System;
using App.Domain.Contracts;

namespace App.Domain.UseCases
{
    public class GetDisplayMode
    {
        private readonly IDisplayModeRepository displayModeRepository;

        public GetDisplayMode(IDisplayModeRepository displayModeRepository)
        {
            this.displayModeRepository = displayModeRepository;
        }
        
        /// <summary>
        /// Passes the repository's observable through unchanged, adding no filtering or scheduling.
        /// </summary>
        public IObservable< ChangeDisplayMode.DisplayMode > Observe()
        {
            return displayModeRepository.Observe();
        }

        public ChangeDisplayMode.DisplayMode Get()
        {
            return displayModeRepository.Get();
        }
    }
}
