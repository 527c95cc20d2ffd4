/*
 * Turns tour intents into interactor calls and keeps TourState current from interactor results.
 * Bind sets an empty state, listens to available-tour changes and routes each intent type to its
 * own handler. ShowTours replaces the per-estate subscriptions held in disposable, and Close drops
 * them. Each result is folded into the current state through a TourState.Reductor overload.
 */
using System;
using App.Intent;
using App.Interactor;
using App.State;
using Domain;
using Domain.Entities;
using Domain.UseCases.TourCases;
using UniRx;
using UiKit.Base;

namespace App.Presentation
{
    public class TourPresenter : Presenter<TourState, TourIntent, ITourInteractor>
    {
        /// <summary>
        /// Holds only the subscriptions made in ChangeEstate; the subscriptions from Bind are not
        /// in it and stay active after Clear.
        /// </summary>
        private readonly CompositeDisposable disposable = new CompositeDisposable();
        
        
        public TourPresenter(ITourInteractor interactor) : base(interactor)
        {
        }

        protected override void Bind()
        {
            SetState(TourState.CreateEmptyState());

            // Results from this stream go to whichever ChangeTours overload matches its element
            // type.
            interactor.ObserveAvailableToursChanges()
                .Subscribe(ChangeTours);
            
            // Each intent stream filters by concrete type before casting, so an intent reaches
            // only its own handler.
            intents.Where(intent => intent is TourIntent.ShowTours)
                .Select(intent => (TourIntent.ShowTours) intent)
                .Subscribe(ChangeEstate);

            intents.Where(intent => intent is TourIntent.Close)
                .Select(intent => (TourIntent.Close) intent)
                .Subscribe(Close);

            intents.Where(intent => intent is TourIntent.Download)
                .Select(intent => (TourIntent.Download) intent)
                .Subscribe(DownloadIntent);

            intents.Where(intent => intent is TourIntent.Delete)
                .Select(intent => (TourIntent.Delete) intent)
                .Subscribe(DeleteIntent);

            intents.Where(intent => intent is TourIntent.CancelAndDelete)
                .Select(intent => (TourIntent.CancelAndDelete) intent)
                .Subscribe(CancelAndDeleteIntent);

            intents.Where(intent => intent is TourIntent.Pause)
                .Select(intent => (TourIntent.Pause) intent)
                .Subscribe(PauseIntent);

            intents.Where(intent => intent is TourIntent.Update)
                .Select(intent => (TourIntent.Update) intent)
                .Subscribe(UpdateIntent);
        }
        
        private void Close(TourIntent.Close obj)
        {
            disposable.Clear();
            // Passes the current state to the reductor to produce the next one after the estate
            // streams have stopped.
            SetState(TourState.ReductorLoadingState(State.Value));
        }

        private void DownloadIntent(TourIntent.Download obj)
        {
            interactor.DownloadTour(obj.TourId);
        }

        private void DeleteIntent(TourIntent.Delete obj)
        {
            interactor.DeleteTour(obj.TourId);
        }

        private void CancelAndDeleteIntent(TourIntent.CancelAndDelete obj)
        {
            interactor.CancelAndDeleteTour(obj.TourId);
        }

        private void PauseIntent(TourIntent.Pause obj)
        {
            interactor.PauseTour(obj.TourId);
        }

        private void UpdateIntent(TourIntent.Update obj)
        {
            interactor.UpdateTour(obj.TourId);
        }

        private void ChangeEstate(TourIntent.ShowTours obj)
        {
            // Sets the loading state with the new estate's title first, then clears the previous
            // estate's subscriptions so its results no longer arrive.
            SetState(TourState.ReductorLoadingState(State.Value, obj.EstateTitle, obj.ShowPortfolioEstates));
            disposable.Clear();
            interactor.GetToursOfEstateAsObservable(obj.EstateId)
                .Subscribe(ChangeTours)
                .AddTo(disposable);

            // User estates are watched only when portfolio estates are not being shown.
            if (!obj.ShowPortfolioEstates)
            {
                interactor.GetUserEstatesAsObservable()
                    .Subscribe(ChangeUserEstates)
                    .AddTo(disposable);
            }
        }

        private void ChangeUserEstates(Either<global::Domain.UseCases.EstateCases.GetUserEstatesProblem, Estate[]> obj)
        {
            // Only a NoAuth problem changes the state, to the unavailable-tours one; every other
            // result, including a successful estate list, is ignored.
            if (obj is LeftEither<global::Domain.UseCases.EstateCases.GetUserEstatesProblem, Estate[]> {
                Value: global::Domain.UseCases.EstateCases.GetUserEstatesProblem.NoAuth _
            })
            {
                SetState(TourState.ReductorUnavailableTours(State.Value));
            }
        }

        private void ChangeTours(Either<GetToursOfEstateProblems, int[]> obj)
        {
            // Each branch goes to the matching Reductor overload with the current state: a problem
            // or the array of tour ids.
            obj.Match(problem => { SetState(TourState.Reductor(State.Value, problem)); },
                toursId => { SetState(TourState.Reductor(State.Value, toursId)); });
        }

        private void ChangeTours(Either<TourIsUnavailableForUser, TourBadge> change)
        {
            // Per-tour updates: an unavailable-tour result and a tour badge each go to their own
            // Reductor overload.
            change.Match(unavailableTour => SetState(TourState.Reductor(State.Value, unavailableTour)),
                tour => SetState(TourState.Reductor(State.Value, tour)));
        }
    }
}
