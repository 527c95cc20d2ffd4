using System;
using Domain.Entities;
using Domain.UseCases.TourCases;
using UniRx;

namespace App.Interactor
{
    public interface ISettingsInteractor
    {
        /// <summary>
        /// Same Either stream shape as the tour and download interactors.
        /// </summary>
        IObservable<Either<TourIsUnavailableForUser, TourBadge>> ObserveAvailableToursChanges();
    }
}
