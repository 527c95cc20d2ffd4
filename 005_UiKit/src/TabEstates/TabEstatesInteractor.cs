/*
 * Passes tab calls from the presenter to two collaborators. Tab selection and its observable go to
 * TabEstatesUseCase, and both refresh calls go to RefreshDataRenameMePlease. It keeps no state of
 * its own, so the selected tab is held only in the use case.
 */
using System;
using Domain.UseCases;

namespace UiKit.TabEstates
{
    public class TabEstatesInteractor : ITabEstatesInteractor
    {
        private readonly RefreshDataRenameMePlease refreshDataRenameMePlease;
        private readonly TabEstatesUseCase tabEstatesUseCase;
        
        public TabEstatesInteractor(RefreshDataRenameMePlease refreshDataRenameMePlease,
            TabEstatesUseCase tabEstatesUseCase)
        {
            this.refreshDataRenameMePlease = refreshDataRenameMePlease;
            this.tabEstatesUseCase = tabEstatesUseCase;
        }
        public void ChangeTab(bool showPortfolioEstates)
        {
            tabEstatesUseCase.SetShowPortfolioEstates(showPortfolioEstates);
        }

        public IObservable<bool> ObserveShowPortfolioEstates() => tabEstatesUseCase.ObserveShowPortfolioEstates();

        public void RefreshUserEstates() => refreshDataRenameMePlease.RefreshUserEstates();
        public void RefreshPortfolioEstates() => refreshDataRenameMePlease.RefreshPortfolioEstates();

        /// <summary>
        /// The tab changes only when the user tab is shown; the use case makes that check.
        /// </summary>
        public void ToPortfolioIfNotPortfolio()
        {
            tabEstatesUseCase.ToPortfolioIfNotPortfolio();
        }
    }
}
