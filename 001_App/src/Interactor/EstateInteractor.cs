/*
 * Gives the estate screen its portfolio and user estate streams, refresh commands and logout, each
 * forwarded to a domain use case. The user estate stream adds one side effect: every NotFound
 * problem it emits starts a user estate refresh, so a missing list is requested without a separate
 * call. The side effect is attached per subscription, so two subscribers each trigger a refresh
 * for the same NotFound.
 */
using System;
using Domain.Entities;
using Domain.UseCases;
using Domain.UseCases.AuthCases;
using Domain.UseCases.EstateCases;
using UniRx;
using UnityEngine;

namespace App.Interactor
{
    public interface IEstateInteractor
    {
        IObservable<Either<GetPortfolioEstatesProblem, Estate[]>> GetPortfolioEstatesAsObservable();

        IObservable<Either<GetUserEstatesProblem, Estate[]>> GetUserEstatesAsObservable();

        void RefreshUserEstates();

        void RefreshPortfolioEstates();

        void Logout();
    }

    public class EstateInteractor : IEstateInteractor
    {
        private readonly GetUserEstates getUserEstates;
        private readonly RefreshDataRenameMePlease refreshDataRenameMePlease;
        private readonly GetPortfolioEstates getPortfolioEstates;
        private readonly Logout logout;

        public EstateInteractor(
            GetUserEstates getUserEstates,
            GetPortfolioEstates getPortfolioEstates,
            RefreshDataRenameMePlease refreshDataRenameMePlease,
            Logout logout)
        {
            this.getUserEstates = getUserEstates;
            this.getPortfolioEstates = getPortfolioEstates;
            this.refreshDataRenameMePlease = refreshDataRenameMePlease;
            this.logout = logout;
        }

        public IObservable<Either<GetPortfolioEstatesProblem, Estate[]>> GetPortfolioEstatesAsObservable()
        {
            return getPortfolioEstates.Observe();
        }

        public IObservable<Either<GetUserEstatesProblem, Estate[]>> GetUserEstatesAsObservable()
        {
            // Do runs for each emitted value. If the refresh results in another NotFound, another
            // refresh follows. Other problems and successful lists pass through untouched.
            return getUserEstates.Observe().Do(either =>
            {
                if (either.TryGetLeft(out var l))
                {
                    if (l is GetUserEstatesProblem.NotFound)
                    {
                        RefreshUserEstates();
                    }
                }
            });
        }

        /// <summary>
        /// Both refresh methods go through the same RefreshDataRenameMePlease instance, separate
        /// from the use cases that supply the streams.
        /// </summary>
        public void RefreshUserEstates()
        {
            refreshDataRenameMePlease.RefreshUserEstates();
        }

        public void RefreshPortfolioEstates()
        {
            refreshDataRenameMePlease.RefreshPortfolioEstates();
        }

        public void Logout()
        {
            Debug.Log("Logout");
            logout.Execute();
        }
    }
}
