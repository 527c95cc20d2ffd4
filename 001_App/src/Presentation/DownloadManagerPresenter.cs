/*
 * Connects the download manager screen to its interactor in two directions. Tour availability
 * changes from the interactor are folded into DownloadManagerState. Each user intent is filtered
 * by its concrete type and forwarded to the matching interactor call. The intent handlers never
 * set state, so the state changes only through TourChanged.
 */
using UniRx;

using App.Interactor;
using App.Intent;
using App.State;

using Domain.Entities;
using Domain.UseCases.TourCases;
using UiKit.Base;

namespace App.Presentation
{
    public class DownloadManagerPresenter : Presenter<DownloadManagerState, DownloadManagerIntent, IDownloadManagerInteractor>
    {
        public DownloadManagerPresenter(IDownloadManagerInteractor interactor) : base(interactor)
        {

        }

        protected override void Bind()
        {
            interactor.ObserveAvailableToursChanges().Subscribe(TourChanged);
            // Each intent type gets its own filtered stream. An intent whose type has no filter
            // here is never acted on.
            intents.Where(intent => intent is DownloadManagerIntent.DeleteAll)
                .Select(intent => (DownloadManagerIntent.DeleteAll)intent).Subscribe(DeleteAllIntent);
            intents.Where(intent => intent is DownloadManagerIntent.Delete)
                .Select(intent => (DownloadManagerIntent.Delete)intent).Subscribe(DeleteIntent);

            intents.Where(intent => intent is DownloadManagerIntent.UpdateAll)
                .Select(intent => (DownloadManagerIntent.UpdateAll)intent).Subscribe(UpdateAllIntent);
            intents.Where(intent => intent is DownloadManagerIntent.Update)
               .Select(intent => (DownloadManagerIntent.Update)intent).Subscribe(UpdateIntent);

            intents.Where(intent => intent is DownloadManagerIntent.CancelAndDeleteAll)
                .Select(intent => (DownloadManagerIntent.CancelAndDeleteAll)intent).Subscribe(
                    CancelAndDeleteAllIntent);
            intents.Where(intent => intent is DownloadManagerIntent.CancelAndDelete)
                .Select(intent => (DownloadManagerIntent.CancelAndDelete)intent).Subscribe(CancelAndDeleteIntent);

            intents.Where(intent => intent is DownloadManagerIntent.Pause)
                .Select(intent => (DownloadManagerIntent.Pause)intent).Subscribe(PauseIntent);
            intents.Where(intent => intent is DownloadManagerIntent.Resume)
                .Select(intent => (DownloadManagerIntent.Resume)intent).Subscribe(ResumeIntent);
        }

        /// <summary>
        /// The Either carries either an unavailable-tour notice or an updated badge. Match picks
        /// the reducer for that side, and each reducer receives the current State.Value so the
        /// change is applied on top of it.
        /// </summary>
        private void TourChanged(Either<TourIsUnavailableForUser, TourBadge> change)
        {
            change.Match(unavailableTour => SetState(DownloadManagerState.ReductorUnavailableTours(State.Value, unavailableTour)),
                tour => SetState(DownloadManagerState.ReductorTours(State.Value, tour)));
        }

        /// <summary>
        /// Batch intents pass the whole id collection in one interactor call rather than looping
        /// here.
        /// </summary>
        private void DeleteAllIntent(DownloadManagerIntent.DeleteAll intent)
        {
            interactor.DeleteTours(intent.toursId);
        }
        private void DeleteIntent(DownloadManagerIntent.Delete intent)
        {
            interactor.DeleteTour(intent.tourId);
        }

        private void UpdateAllIntent(DownloadManagerIntent.UpdateAll intent)
        {
            interactor.UpdateTours(intent.toursId);
        }
        private void UpdateIntent(DownloadManagerIntent.Update intent)
        {
            interactor.UpdateTour(intent.tourId);
        }

        /// <summary>
        /// Cancelling and deleting go out as a single interactor call; the presenter does not
        /// sequence the two steps.
        /// </summary>
        private void CancelAndDeleteAllIntent(DownloadManagerIntent.CancelAndDeleteAll intent)
        {
            interactor.CancelDownloadAndDeleteTours(intent.toursId);
        }
        private void CancelAndDeleteIntent(DownloadManagerIntent.CancelAndDelete intent)
        {
            interactor.CancelDownloadAndDeleteTour(intent.tourId);
        }

        /// <summary>
        /// Pause and resume each act on one tour id.
        /// </summary>
        private void PauseIntent(DownloadManagerIntent.Pause intent)
        {
            interactor.PauseTour(intent.tourId);
        }
        private void ResumeIntent(DownloadManagerIntent.Resume intent)
        {
            interactor.ResumeTour(intent.tourId);
        }
    }
}
