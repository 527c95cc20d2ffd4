/*
 * Gives the settings screen only the tour badge change stream, passed straight from
 * GetTourBadgeChanges. Each value is either a badge or a TourIsUnavailableForUser reason.
 */
using System;
using Domain.Entities;
using Domain.UseCases.TourCases;

namespace App.Interactor
{
    public interface ISettingsInteractor
    {
        IObservable<Either<TourIsUnavailableForUser, TourBadge>> ObserveAvailableToursChanges();
    }

    public class SettingsInteractor : ISettingsInteractor
    {
        private readonly GetTourBadgeChanges getTourBadgeChanges;

        public SettingsInteractor(
            GetTourBadgeChanges getTourBadgeChanges)
        {
            this.getTourBadgeChanges = getTourBadgeChanges;
        }

        public IObservable<Either<TourIsUnavailableForUser, TourBadge>> ObserveAvailableToursChanges()
        {
            return getTourBadgeChanges.Observe();
        }
    }
}
