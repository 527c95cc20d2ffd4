/*
 * Panel that lists the tours of the current estate. On Show it subscribes Render to the tour
 * presenter's state and routes each badge action (play, download, delete, cancel-and-delete,
 * pause, update) to an intent; Hide clears both subscription groups. Render sets the estate
 * header, loading indicator, problem text and info area. For a loaded state it starts an async
 * Refresh that fetches a preview per tour and rebuilds the badges. The refreshes counter tags each
 * Refresh so that only the latest one, started while the panel is shown, binds badges.
 */
using System;
using System.Linq;
using App.Intent;
using App.Presentation;
using App.Presentation.BadgesComponents;
using App.State;
using Domain.Entities;
using Domain.UseCases;
using TMPro;
using UniRx;
using UniRx.Async;
using UnityEngine;
using Zenject;


namespace App.View {
	public class TourView : BaseView {
		[Inject]
		private EstatePresenter estatePresenter;

		[Inject]
		private TourPresenter tourPresenter;
		
		[Inject] private UIController uiController;

		[Inject]
		private GetPreviewImageUseCase getPreviewImageUseCase;

		[Inject] private UltimateUiController ultimateUiController;

		[SerializeField]
		private GameObject loading;
		
		[SerializeField] private GameObject upPanel;

		[SerializeField]
		private GameObject info;
		
		[SerializeField] private GameObject[] activeUserEstates;
		[SerializeField] private GameObject[] activePortfolioEstates;

		[SerializeField] private TextMeshProUGUI estateTitleText;

		[SerializeField]
		private TextMeshProUGUI tourProblemText;

		[SerializeField]
		private TourBadgesController badgesController;
		
		[SerializeField]
		private BadgesCreator tourBadgeCreator;

		/// <summary>
		/// Created on the first Show and reused on later shows.
		/// </summary>
		private PreviewSource previewSource;
		/// <summary>
		/// Incremented by every Refresh and every Hide. A Refresh binds only if the counter still
		/// holds the number it took.
		/// </summary>
		private int refreshes;


		/// <summary>
		/// Disposing both subscription groups on hide stops Render and badge clicks from reaching a
		/// hidden view, and a refresh still loading its previews binds nothing.
		/// </summary>
		public override void Hide() {
			gameObject.SetActive(false);
			Unsubscribe();
			refreshes++;
		}

		public override void Show() {
			gameObject.SetActive(true);
			// The preview source wraps the use case's async call; it is built lazily because the
			// injected use case is not available at field initialisation.
			if(previewSource == null)
				previewSource = new PreviewSource(getPreviewImageUseCase.ExecuteAsync);

			Subscribe(tourPresenter.State);
			SubscribeTourBadges();
		}

		private CompositeDisposable disposablePresenter = new CompositeDisposable();
		private CompositeDisposable disposableViewElement = new CompositeDisposable();

		/// <summary>
		/// Each Show adds a new subscription here. Hide's Clear is what keeps Render from running
		/// once per past Show.
		/// </summary>
		protected void Subscribe(IObservable<TourState> obs) {
			obs.Subscribe(Render).AddTo(disposablePresenter);
		}

		private void SubscribeTourBadges() {
			badgesController.ShowObserve().Subscribe(ShowIntent).AddTo(disposableViewElement);
			badgesController.DownloadObserve().Subscribe(DownloadIntent).AddTo(disposableViewElement);
			badgesController.DeleteObserve().Subscribe(DeleteIntent).AddTo(disposableViewElement);
			badgesController.CancelAndDeleteObserve().Subscribe(CancelAndDeleteIntent).AddTo(disposableViewElement);
			badgesController.PauseObserve().Subscribe(PauseIntent).AddTo(disposableViewElement);
			badgesController.UpdateObserve().Subscribe(UpdateIntent).AddTo(disposableViewElement);
		}

		protected void Unsubscribe() {
			disposablePresenter.Clear();
			disposableViewElement.Clear();
		}
		
		
		private void Render(TourState state) {
			// The header shows only for a non-null state with a title. When ShowPortfolioEstates
			// is true, the portfolio objects are enabled and the user-estate objects are disabled;
			// when false, the reverse.
			if (state  != null && !String.IsNullOrEmpty(state.EstateTitle)) {
				upPanel.SetActive(true);
                estateTitleText.text = state.EstateTitle;
                foreach (var x in activePortfolioEstates)
	                x.SetActive(state.ShowPortfolioEstates);
                foreach (var x in activeUserEstates)
	                x.SetActive(!state.ShowPortfolioEstates);
			} else {
				upPanel.SetActive(false);
                estateTitleText.text = "";
			}
			
			// A null state is treated the same as loading.
			if (state == null || state.IsLoading) {
				loading.SetActive(true);
				info.SetActive(false);
				tourProblemText.text = "";
			} else if (state.ToursProblem != null) {
				loading.SetActive(false);
				info.SetActive(false);
				if (state.ToursProblem is ToursProblem.EstateIsEmpty)
					tourProblemText.text = Localization.Localized(R.TourViewIsEmptyText);
				else if (state.ToursProblem is ToursProblem.LacksBadges)
					tourProblemText.text = Localization.Localized(R.TourViewCanDownloadText);
				else if (state.ToursProblem is ToursProblem.UnavailableTours)
				{
					// This dispatches Close and closes this panel from inside Render; ClosePanel
					// calls Hide, which clears the subscription that is delivering this state.
					ClickToPortfolioEstates();
				}
			} else {
				loading.SetActive(false);
				info.SetActive(true);
				tourProblemText.text = "";
				// Refresh is not awaited, so Render returns before previews load; a newer state
				// can start a second Refresh that finishes first, and then the older one binds
				// nothing.
				Refresh(state.Tours);
			}
		}

		private async UniTask Refresh(TourBadge[] tours) {
			// Each tour's Preview is resolved against this base: a relative path is joined to the
			// app domain, and an absolute URI replaces it.
			var baseUri = new Uri(Configuration.Value<string>(Cfg.AppDomain), UriKind.Absolute);
			// Pre-incremented, so a later Refresh or a Hide moves the counter past this value.
			var refresh = ++refreshes;
			// Starts a preview load for every tour and awaits them as a group. The payload keeps
			// the order of tours.
			var payload = await tours
				.Select(async (TourBadge tour) => {
					var previewUri = new Uri(baseUri, tour.Preview);
					return new TourBadgesBinder.TourBadgeBindPayload() {
						Title = tour.Title,
						Preview = await previewSource.GetPreview(previewUri),
						Model = tour
					};
				})
				.ToArray();
			// A later refresh, or a hide, has started since: its badges stay.
			if (refresh != refreshes) return;
			// The bind and unbind callbacks cast each view to TourBadgeView, so the creator must
			// produce that type.
			badgesController.Refresh(tourBadgeCreator, payload,
				(bindPayload, view) => TourBadgesBinder.Bind((TourBadgeView) view, bindPayload),
				view => TourBadgesBinder.Unbind((TourBadgeView) view));
		}

		/// <summary>
		/// Switches the estate presenter to portfolio estates before leaving, so the estate panel
		/// opens on that list.
		/// </summary>
		public void ClickToPortfolioEstates() {
			estatePresenter.Dispatch(new EstateIntent.ToPortfolioEstates());
			ClickToEstates();
		}

		public void ClickToUserEstates() {
			estatePresenter.Dispatch(new EstateIntent.ToUserEstates());
			ClickToEstates();
		}

		/// <summary>
		/// Close is dispatched before the panel closes. Showing EstateView does nothing if one is
		/// already among the open panels.
		/// </summary>
		public void ClickToEstates() {
			tourPresenter.Dispatch(new TourIntent.Close());
			uiController.ClosePanel(this);
			uiController.ShowPanel<EstateView>();
		}

		/// <summary>
		/// Play goes to the ultimate UI controller rather than to the tour presenter, unlike the
		/// other badge actions.
		/// </summary>
		private void ShowIntent(int obj) {
			ultimateUiController.IntentToPlay(obj);
		}

		private void DownloadIntent(int obj) {
			tourPresenter.Dispatch(new TourIntent.Download(obj));
		}

		private void DeleteIntent(int obj) {
			tourPresenter.Dispatch(new TourIntent.Delete(obj));
		}

		private void CancelAndDeleteIntent(int obj) {
			tourPresenter.Dispatch(new TourIntent.CancelAndDelete(obj));
		}

		private void PauseIntent(int obj) {
			tourPresenter.Dispatch(new TourIntent.Pause(obj));
		}

		private void UpdateIntent(int obj) {
			tourPresenter.Dispatch(new TourIntent.Update(obj));
		}
	}
}
