/*
 * Keeps the estate screen's state in step with the interactor and the user's intents. Bind first
 * sets an empty state. It then subscribes to the interactor's portfolio and user estate streams,
 * and each result is folded into the state by an EstateState reducer. Each intent type is then
 * routed from the shared intents stream to its own handler. Refresh and Logout intents call the
 * interactor, while the two To… intents only switch the current view through reducers, so
 * State.Value is the one piece of data every handler reads and replaces.
 */
using UniRx;
using UnityEngine;
using Entities = Domain.Entities;
using UseCases = Domain.UseCases;
using UiKit.Base;

namespace App.Presentation
{
    public class EstatePresenter : Presenter<State.EstateState, Intent.EstateIntent, Interactor.IEstateInteractor>
    {
        public EstatePresenter(Interactor.IEstateInteractor interactor) : base(interactor) { }


        protected override void Bind()
        {
            // The empty state is set before any subscription, so a result the interactor streams
            // deliver as soon as they are subscribed still has a State.Value to reduce from.
            SetState(App.State.EstateState.CreateEmptyState());

            interactor
                .GetPortfolioEstatesAsObservable()
                .Do(either => { })
                .Subscribe(ChangePortfolioEstates);

            interactor
                .GetUserEstatesAsObservable()
                .Do(either => { Debug.Log($"{either}"); })
                .Subscribe(ChangeUserEstates);

            // Each intent handler filters the shared stream by exact type and casts it. An intent
            // that matches none of these filters is ignored.
            intents
                .Where(intent => intent is Intent.EstateIntent.RefreshPortfolioEstates)
                .Select(intent => (Intent.EstateIntent.RefreshPortfolioEstates)intent)
                .Subscribe(RefreshPortfolioEstates);

            intents
                .Where(intent => intent is Intent.EstateIntent.RefreshUserEstates)
                .Select(intent => (Intent.EstateIntent.RefreshUserEstates)intent)
                .Subscribe(RefreshUserEstates);

            intents
                .Where(intent => intent is Intent.EstateIntent.ToPortfolioEstates)
                .Select(intent => (Intent.EstateIntent.ToPortfolioEstates)intent)
                .Subscribe(ToPortfolioEstates);

            intents
                .Where(intent => intent is Intent.EstateIntent.ToUserEstates)
                .Select(intent => (Intent.EstateIntent.ToUserEstates)intent)
                .Subscribe(ToUserEstates);

            intents
                .Where(intent => intent is Intent.EstateIntent.Logout)
                .Select(intent => (Intent.EstateIntent.Logout)intent)
                .Subscribe(Logout);
        }

        private void RefreshPortfolioEstates(Intent.EstateIntent.RefreshPortfolioEstates obj)
        {
            interactor.RefreshPortfolioEstates();
        }

        private void RefreshUserEstates(Intent.EstateIntent.RefreshUserEstates obj)
        {
            interactor.RefreshUserEstates();
        }

        /// <summary>
        /// Only the state changes here; the interactor is not asked for data.
        /// </summary>
        private void ToPortfolioEstates(Intent.EstateIntent.ToPortfolioEstates obj)
        {
            SetState(App.State.EstateState.ReductorToPortfolioEstates(State.Value));
        }

        private void ToUserEstates(Intent.EstateIntent.ToUserEstates obj)
        {
            SetState(App.State.EstateState.ReductorToUserEstates(State.Value));
        }

        private void Logout(Intent.EstateIntent.Logout obj)
        {
            interactor.Logout();
        }

        /// <summary>
        /// A failed fetch passes the problem and a successful one passes the estate array to the
        /// same reducer, so the state can record either outcome.
        /// </summary>
        private void ChangePortfolioEstates(Entities.Either<UseCases.EstateCases.GetPortfolioEstatesProblem, Entities.Estate[]> obj)
        {
            obj.Match(problem =>
            {
                State.Value = App.State.EstateState.ReductorPortfolioEstates(State.Value, problem);
            }, estates => { State.Value = App.State.EstateState.ReductorPortfolioEstates(State.Value, estates); });
        }

        /// <summary>
        /// Same as the portfolio case, but for the user's own estates, and written through
        /// SetState.
        /// </summary>
        private void ChangeUserEstates(Entities.Either<UseCases.EstateCases.GetUserEstatesProblem, Entities.Estate[]> obj)
        {
            obj.Match(problem => { SetState(App.State.EstateState.ReductorUserEstates(State.Value, problem)); }, estates => { SetState(App.State.EstateState.ReductorUserEstates(State.Value, estates)); });
        }
    }
}
