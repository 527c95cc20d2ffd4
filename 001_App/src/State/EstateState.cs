/*
 * Immutable state for an estate list with two tabs, portfolio estates and user estates. Each
 * static reducer copies the previous state, changes one part and lets the constructor recompute
 * IsLoading. Estates exposes only the selected tab's list and is null while loading. Each side
 * carries its own problem value, which is cleared when a fresh list arrives and set when a fetch
 * reports a problem.
 */
using Domain.Entities;
using Domain.UseCases.EstateCases;
using UiKit.Base;

namespace App.State
{
    public class EstateState : IState
    {
        private readonly Estate[] PortfolioEstates;
        private readonly Estate[] UserEstates;
        public readonly bool IsLoading;
        public readonly bool ShowPortfolioEstates;
        public readonly GetPortfolioEstatesProblem GetPortfolioEstatesProblem;
        public readonly GetUserEstatesProblem GetUserEstatesProblem;
        /// <summary>
        /// Example: with IsLoading false and ShowPortfolioEstates false this returns UserEstates.
        /// With IsLoading true it returns null whatever the tab.
        /// </summary>
        public Estate[] Estates => IsLoading ? null : ShowPortfolioEstates ? PortfolioEstates : UserEstates;
        private EstateState(Estate[] portfolioEstates, Estate[] userEstates, bool showPortfolioEstates,
            GetPortfolioEstatesProblem getPortfolioEstatesProblem, GetUserEstatesProblem getUserEstatesProblem)
        {
            PortfolioEstates = portfolioEstates;
            UserEstates = userEstates;
            ShowPortfolioEstates = showPortfolioEstates;
            GetPortfolioEstatesProblem = getPortfolioEstatesProblem;
            GetUserEstatesProblem = getUserEstatesProblem;
            // Only the selected tab is checked: it is loading when its list is null or empty and
            // it has no problem. Example: portfolio tab, empty PortfolioEstates, null problem
            // gives IsLoading true. The same with a NotFound problem gives false, and Estates is
            // then null.
            if (ShowPortfolioEstates && (PortfolioEstates is null || PortfolioEstates.Length == 0) &&
                getPortfolioEstatesProblem is null
                || ShowPortfolioEstates == false && (UserEstates is null || userEstates.Length == 0) &&
                getUserEstatesProblem is null)
            {
                IsLoading = true;
            }
            else
            {
                IsLoading = false;
            }
        }
        /// <summary>
        /// Used only by CreateEmptyState; both lists and both problems stay null.
        /// </summary>
        private EstateState(bool showPortfolioEstates = true)
        {
            IsLoading = true;
            ShowPortfolioEstates = showPortfolioEstates;
        }

        public static EstateState CreateEmptyState()
        {
            return new EstateState(true);
        }
        /// <summary>
        /// Switching tabs keeps both lists and both problems. The constructor recomputes IsLoading
        /// for the new tab, so a tab whose list has not arrived shows as loading.
        /// </summary>
        public static EstateState ReductorToPortfolioEstates(EstateState state)
        {
            return new EstateState(state.PortfolioEstates, state.UserEstates, true, state.GetPortfolioEstatesProblem,
                state.GetUserEstatesProblem);
        }
        public static EstateState ReductorToUserEstates(EstateState state)
        {
            return new EstateState(state.PortfolioEstates, state.UserEstates, false, state.GetPortfolioEstatesProblem,
                state.GetUserEstatesProblem);
        }
        /// <summary>
        /// A fresh portfolio list clears the portfolio problem; the user side stays as it was.
        /// </summary>
        public static EstateState ReductorPortfolioEstates(EstateState state, Estate[] portfolioEstates)
        {
            return new EstateState(portfolioEstates, state.UserEstates, state.ShowPortfolioEstates, null, state.GetUserEstatesProblem);
        }
        public static EstateState ReductorUserEstates(EstateState state, Estate[] userEstates)
        {
            return new EstateState(state.PortfolioEstates, userEstates, state.ShowPortfolioEstates,
                state.GetPortfolioEstatesProblem, null);
        }

        /// <summary>
        /// SyncProblem shows the cached estates and keeps the problem, so the tab is not loading
        /// even when the cache is null or empty. NotFound drops the list and keeps the problem.
        /// Unknown problem types return the same state instance.
        /// </summary>
        public static EstateState ReductorPortfolioEstates(EstateState state, GetPortfolioEstatesProblem value)
        {
            switch (value)
            {
                case GetPortfolioEstatesProblem.SyncProblem syncProblem:
                    return new EstateState(syncProblem.CachedEstates, state.UserEstates, state.ShowPortfolioEstates,
                        value, state.GetUserEstatesProblem);
                case GetPortfolioEstatesProblem.NotFound problem:
                    return new EstateState(null, state.UserEstates, state.ShowPortfolioEstates, value,
                        state.GetUserEstatesProblem);
                // The portfolio goes back to loading; the user side and the current tab stay.
                case GetPortfolioEstatesProblem.NeverEverUpdated problem:
                    return new EstateState(null, state.UserEstates, state.ShowPortfolioEstates, null,
                        state.GetUserEstatesProblem);
                default:
                    return state;
            }
        }
        public static EstateState ReductorUserEstates(EstateState state, GetUserEstatesProblem value)
        {
            switch (value)
            {
                case GetUserEstatesProblem.SyncProblem syncProblem:
                    return new EstateState(state.PortfolioEstates, syncProblem.CachedEstates, state.ShowPortfolioEstates,
                        state.GetPortfolioEstatesProblem, value);
                // NoAuth and NotFound both drop the user list and keep the problem, so the user
                // tab shows no estates and is not loading.
                case GetUserEstatesProblem.NoAuth _:
                case GetUserEstatesProblem.NotFound _:
                    return new EstateState(state.PortfolioEstates, null, state.ShowPortfolioEstates,
                        state.GetPortfolioEstatesProblem, value);
                default:
                    return state;
            }
        }
    }
}
