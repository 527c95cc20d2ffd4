/*
 * Pass-through to HasHeadsetRepository: UpdateHasHeadset asks the repository to refresh, and
 * HasHeadsetAsObservable returns the repository's boolean stream unchanged.
 */
using System;
using App.Gateways;

namespace App.Ui.UseCases
{
    public class HasHeadsetUseCase
    {
        private HasHeadsetRepository hasHeadsetRepository;
        
        public HasHeadsetUseCase(HasHeadsetRepository hasHeadsetRepository)
        {
            this.hasHeadsetRepository = hasHeadsetRepository;
        }
        
        public void UpdateHasHeadset()
        {
            hasHeadsetRepository.UpdateHas();
        }
        
        public IObservable<bool> HasHeadsetAsObservable()
        {
            return hasHeadsetRepository.HasAsObservable();
        }
    }
}
