/*
 * Turns dispatched intents into interactor calls and turns the interactor's tab flag into
 * TabEstatesState. Bind splits the shared intent stream by concrete type, with one subscription
 * for each intent class. State changes come back only through the observed flag. The intent
 * handlers never set state directly.
 */
using System;
using UiKit.Base;
using UniRx;

namespace UiKit.TabEstates
{
    public class TabEstatesPresenter : Presenter<TabEstatesState, TabEstatesIntent, ITabEstatesInteractor>
    {
        public TabEstatesPresenter(ITabEstatesInteractor interactor) : base(interactor)
        {
        }

        protected override void Bind()
        {
            // Publishes portfolio as the first state before the observable is subscribed. With
            // TabEstatesInteractor the observable is a BehaviorSubject, so subscribing at once
            // replaces this state with the stored flag.
            SetState(true);
            interactor.ObserveShowPortfolioEstates().Subscribe(SetState);
            
            // Each filter keeps one intent class and casts to it, so an intent of any other type
            // reaches no handler here.
            intents.Where(intent => intent is TabEstatesIntent.ChangeTab)
                .Select(intent => (TabEstatesIntent.ChangeTab) intent)
                .Subscribe(ChangeTab);
            intents.Where(intent => intent is TabEstatesIntent.RefreshPortfolioEstates)
                .Select(intent => (TabEstatesIntent.RefreshPortfolioEstates) intent)
                .Subscribe(RefreshPortfolioEstates);
            intents.Where(intent => intent is TabEstatesIntent.RefreshUserEstates)
                .Select(intent => (TabEstatesIntent.RefreshUserEstates) intent)
                .Subscribe(RefreshUserEstates);
            intents.Where(intent => intent is TabEstatesIntent.ToPortfolioIfNotPortfolio)
                .Select(intent => (TabEstatesIntent.ToPortfolioIfNotPortfolio) intent)
                .Subscribe(ToPortfolioIfNotPortfolio);
        }
        
        private void RefreshUserEstates(TabEstatesIntent.RefreshUserEstates obj)
        {
            interactor.RefreshUserEstates();
        }
        
        private void RefreshPortfolioEstates(TabEstatesIntent.RefreshPortfolioEstates obj)
        {
            interactor.RefreshPortfolioEstates();
        }

        private void ChangeTab(TabEstatesIntent.ChangeTab obj)
        {
            interactor.ChangeTab(obj.ShowPortfolioEstates);
        }

        private void ToPortfolioIfNotPortfolio(TabEstatesIntent.ToPortfolioIfNotPortfolio intent)
        {
            interactor.ToPortfolioIfNotPortfolio();
        }

        /// <summary>
        /// Wraps the flag in a new state and calls the base SetState overload that takes a
        /// TabEstatesState.
        /// </summary>
        private void SetState(bool showPortfolioEstates)
        {
            SetState(new TabEstatesState(showPortfolioEstates));
        }
    }
}
