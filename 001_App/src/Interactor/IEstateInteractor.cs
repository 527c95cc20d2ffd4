using System;
using Domain.Entities;
using Domain.UseCases.EstateCases;
using Domain.UseCases.SignOut;
using UniRx;

namespace App.Interactor
{
    public interface IEstateInteractor
    {
        IObservable<Either<GetUserEstatesProblem, Estate[]>> GetUserEstatesAsObservable();
        IObservable<Either<GetPortfolioEstatesProblem, Estate[]>> GetPortfolioEstatesAsObservable();
        /// <summary>
        /// Refresh methods return nothing; new data arrives through the matching observables.
        /// </summary>
        void RefreshUserEstates();
        void RefreshPortfolioEstates();
        void Logout();
    }
}
