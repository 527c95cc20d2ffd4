/*
 * Contract for an estates tab that switches between user and portfolio estates, refreshes each,
 * and observes the portfolio flag.
 */
using System;
using UiKit.Base;

namespace UiKit.TabEstates {
	public interface ITabEstatesInteractor : IInteractor {
		IObservable<bool> ObserveShowPortfolioEstates();
		void RefreshUserEstates();
		void RefreshPortfolioEstates();
		void ChangeTab(bool showPortfolioEstates);
		void ToPortfolioIfNotPortfolio();
	}
}
