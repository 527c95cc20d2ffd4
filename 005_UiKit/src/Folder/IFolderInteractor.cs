/*
 * Folder screen contract. It streams user and portfolio estates, each as a problem or an estate
 * array, with refresh calls to reload them and a flag for whether to show portfolio estates. It
 * also streams tour availability changes and takes per-tour download commands.
 */
using UiKit.Base;
using Domain.UseCases;
using Domain.Entities;
using System;
using Domain.UseCases.EstateCases;
using Domain.UseCases.TourCases;

namespace UiKit.Folder
{
    public interface IFolderInteractor : IInteractor
    {
        IObservable<Either<GetUserEstatesProblem, Estate[]>>
            GetUserEstatesAsObservable();

        IObservable<Either<GetPortfolioEstatesProblem, Estate[]>>
            GetPortfolioEstatesAsObservable();
        
        void RefreshUserEstates();
        void RefreshPortfolioEstates();

        void Logout();
        IObservable<bool> ObserveShowPortfolioEstates();

        IObservable<Either<TourIsUnavailableForUser, TourBadge>>
            ObserveAvailableToursChanges();

        /// <summary>
        /// Resolves an estate id to the ids of its tours, or to a problem.
        /// </summary>
        IObservable<Either<GetToursOfEstateProblems, int[]>>
            GetToursOfEstateAsObservable(int estateId);
        
        void DownloadTour(int tourId);
        void DeleteTour(int tourId);
        void CancelAndDeleteTour(int tourId);
        void PauseTour(int tourId);
        void UpdateTour(int tourId);
        /// <summary>
        /// Restores tour downloads, and takes no tour id, unlike the per-tour commands above.
        /// </summary>
        void RestoreDownloadingTours();
    }
}
