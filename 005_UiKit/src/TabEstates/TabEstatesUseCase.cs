/*
 * Holds the selected estates tab in a BehaviorSubject seeded by the constructor. Each new
 * subscriber first receives the current value and then every later change.
 */
using System;
using UniRx;

namespace UiKit.TabEstates
{
    public class TabEstatesUseCase
    {
        private readonly BehaviorSubject<bool> showPortfolioEstates;

        public TabEstatesUseCase(bool showPortfolioEstates)
        {
            this.showPortfolioEstates = new BehaviorSubject<bool>(showPortfolioEstates);
        }

        public void SetShowPortfolioEstates(bool showPortfolioEstates)
        {
            this.showPortfolioEstates.OnNext(showPortfolioEstates);
        }

        public IObservable<bool> ObserveShowPortfolioEstates()
        {
            return showPortfolioEstates;
        }

        public void ToPortfolioIfNotPortfolio()
        {
            // Emits only on a real switch, so subscribers get no repeated true when portfolio is
            // already shown.
            if (!showPortfolioEstates.Value)
            {
                showPortfolioEstates.OnNext(true);
            }
        }
    }
}
