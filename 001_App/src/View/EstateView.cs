/*
 * Shows the list of estates, either the portfolio list or the user's own list. The shown list
 * follows the presenter's ShowPortfolioEstates flag, and the top panel switches between the two.
 * Show asks the presenter to refresh both lists and subscribes Render to its state. Render then
 * chooses one outcome: a loading indicator, an auth modal, a localized problem text with an
 * optional toast, or estate badges. Cached estates are shown where a sync problem still has some.
 * Badge previews are loaded through a PreviewSource built on the preview image use case. Clicking
 * a badge hands the estate to the tour presenter and swaps this panel for the tour panel.
 */
using System;
using System.Linq;
using App.Intent;
using App.Presentation;
using App.Presentation.BadgesComponents;
using App.Presentation.ToastComponent;
using App.State;
using Domain.Contracts;
using Domain.Entities;
using Domain.UseCases;
using Domain.UseCases.EstateCases;
using UnityEngine;
using TMPro;
using Zenject;
using UniRx.Async;
using UniRx;

namespace App.View
{
    public class EstateView : BaseView
    {
        [Inject] private EstatePresenter estatePresenter;
        [Inject] private TourPresenter tourPresenter;
        [Inject] private UIController uiController;
        [Inject] private GetPreviewImageUseCase getPreviewImageUseCase;
        [Inject] private MonitorSpaceRouter monitorSpaceRouter;

        [SerializeField] private GameObject loading;
        [SerializeField] private GameObject upPanel;
        [SerializeField] private TextMeshProUGUI estateProblem;
        [SerializeField] private GameObject info;
        [SerializeField] private GameObject[] activeUserEstates;
        [SerializeField] private GameObject[] activePortfolioEstates;

        [SerializeField] private BadgesController badgesController;
        [SerializeField] private BadgesCreator estateBadgeCreator;
        /// <summary>
        /// Created on the first Show and reused by later ones.
        /// </summary>
        private PreviewSource previewSource;
        /// <summary>
        /// Counts Refresh calls, so a Refresh that finishes late can tell that a newer one has
        /// started.
        /// </summary>
        private int refreshes;

        private CompositeDisposable disposablePresenter = new CompositeDisposable();
        /// <summary>
        /// Holds the badge click subscription made by ShowEstates. Render clears it before anything
        /// else, so at most one stays active.
        /// </summary>
        private CompositeDisposable disposableViewElement = new CompositeDisposable();

        public override void Hide()
        {
            gameObject.SetActive(false);
            Unsubscribe();
        }

        public override void Show()
        {
            gameObject.SetActive(true);
            if (previewSource == null)
            {
                previewSource = new PreviewSource(getPreviewImageUseCase.ExecuteAsync);
            }

            // Both lists are refreshed on every Show, whichever one is shown, so switching lists
            // later starts from fresh data.
            estatePresenter.Dispatch(new EstateIntent.RefreshPortfolioEstates());
            estatePresenter.Dispatch(new EstateIntent.RefreshUserEstates());

            Subscribe(estatePresenter.State);
        }

        protected void Subscribe(IObservable<EstateState> obs)
        {
            obs.Subscribe(Render).AddTo(disposablePresenter);
        }

        protected void Unsubscribe()
        {
            disposablePresenter.Clear();
            disposableViewElement.Clear();
        }

        private void Render(EstateState state)
        {
            disposableViewElement.Clear();
            // A null state hides the top panel and then falls into the loading branch below.
            if (state != null) ShowUpPanel(state.ShowPortfolioEstates);
            else
            {
                upPanel.SetActive(false);
            }

            if (state == null || state.IsLoading)
            {
                ShowLoading();
                return;
            }

            // Only the problem of the list being shown is handled. A problem in the other list is
            // ignored here.
            if (state.ShowPortfolioEstates && state.GetPortfolioEstatesProblem != null)
            {
                ShowPortfolioEstatesProblem(state.GetPortfolioEstatesProblem);
                return;
            }

            if (!state.ShowPortfolioEstates && state.GetUserEstatesProblem != null)
            {
                ShowUserEstatesProblem(state.GetUserEstatesProblem);
                return;
            }

            // Reached once the shown list has no problem, so any auth modal left open from a
            // NoAuth state is closed, even if the list turns out empty.
            monitorSpaceRouter.CloseAuthModalIfOpened();
            var estates = state.Estates;
            if (estates == null || estates.Length == 0)
            {
                ShowProblem(R.MainMenu_EmptyAlert);
                return;
            }

            ShowEstates(estates);
        }

        private void ShowPortfolioEstatesProblem(GetPortfolioEstatesProblem problem)
        {
            // Connection and internal sync problems show a toast and then the cached estates, or
            // an alert when there are none. The toast is shown again on every Render that carries
            // the problem. Problem types not matched here change nothing on screen.
            switch (problem)
            {
                case GetPortfolioEstatesProblem.SyncProblem syncProblem:
                {
                    switch (syncProblem.Problem)
                    {
                        case ObservePortfolioEstatesProblem.BadConnection _:
                        {
                            Toast.ErrorToast(Localization.Localized(R.Toast_BadConnection)).Show();
                            if (syncProblem.CachedEstates == null || syncProblem.CachedEstates.Length == 0)
                            {
                                ShowProblem(R.MainMenu_ConnectionLostAlert);
                            }
                            else
                            {
                                ShowEstates(syncProblem.CachedEstates);
                            }

                            break;
                        }
                        case ObservePortfolioEstatesProblem.Internal _:
                        {
                            Toast.ErrorToast(Localization.Localized(R.Toast_HelpNeeded)).Show();
                            if (syncProblem.CachedEstates == null || syncProblem.CachedEstates.Length == 0)
                            {
                                ShowProblem(R.MainMenu_HelpNeededAlert);
                            }
                            else
                            {
                                ShowEstates(syncProblem.CachedEstates);
                            }

                            break;
                        }
                    }

                    break;
                }
                case GetPortfolioEstatesProblem.NotFound _:
                {
                    ShowProblem(R.MainMenu_EmptyAlert);
                    break;
                }
                // The list has never been fetched, so it counts as still loading rather than
                // empty.
                case GetPortfolioEstatesProblem.NeverEverUpdated _:
                {
                    ShowLoading();
                    break;
                }
            }
        }

        /// <summary>
        /// Handled like the portfolio case, with extra user outcomes. Missing auth opens the auth
        /// modal. Bad auth data or a banned user shows loading and asks the presenter to log out.
        /// </summary>
        private void ShowUserEstatesProblem(GetUserEstatesProblem problem)
        {
            switch (problem)
            {
                case GetUserEstatesProblem.NoAuth _:
                {
                    ShowAuth();
                    break;
                }
                case GetUserEstatesProblem.SyncProblem syncProblem:
                {
                    switch (syncProblem.Problem)
                    {
                        case ObserveUserEstatesProblem.BadConnection _:
                        {
                            Toast.ErrorToast(Localization.Localized(R.Toast_BadConnection)).Show();
                            if (syncProblem.CachedEstates == null || syncProblem.CachedEstates.Length == 0)
                            {
                                ShowProblem(R.MainMenu_ConnectionLostAlert);
                            }
                            else
                            {
                                ShowEstates(syncProblem.CachedEstates);
                            }

                            break;
                        }
                        case ObserveUserEstatesProblem.BadAuthData _:
                        case ObserveUserEstatesProblem.UserBanned _:
                        {
                            ShowLoading();
                            estatePresenter.Dispatch(new EstateIntent.Logout());
                            break;
                        }
                        case ObserveUserEstatesProblem.Internal _:
                        {
                            Toast.ErrorToast(Localization.Localized(R.Toast_HelpNeeded)).Show();
                            if (syncProblem.CachedEstates == null || syncProblem.CachedEstates.Length == 0)
                            {
                                ShowProblem(R.MainMenu_HelpNeededAlert);
                            }
                            else
                            {
                                ShowEstates(syncProblem.CachedEstates);
                            }

                            break;
                        }
                    }
                    break;
                }
                case GetUserEstatesProblem.NotFound _:
                {
                    ShowProblem(R.MainMenu_EmptyAlert);
                    break;
                }
            }
        }

        private void ShowLoading()
        {
            loading.SetActive(true);
            info.SetActive(false);
            // Any problem text left from an earlier Render is cleared.
            estateProblem.text = "";
        }

        private void ShowUpPanel(bool showPortfolioEstates)
        {
            upPanel.SetActive(true);
            // The two arrays are toggled in opposite ways, so exactly one set of top-panel
            // controls is active for the shown list.
            foreach (var element in activePortfolioEstates)
            {
                element.SetActive(showPortfolioEstates);
            }

            foreach (var element in activeUserEstates)
            {
                element.SetActive(!showPortfolioEstates);
            }
        }

        private async UniTask Refresh(Estate[] estates)
        {
            // Each estate's preview path is resolved against this domain. A relative path is
            // appended to it, and an absolute one is used as it stands.
            var baseUri = new System.Uri(Configuration.Value<string>(Cfg.AppDomain), System.UriKind.Absolute);
            // For example, two quick ShowEstates calls set this to 1 and then 2. If the first
            // finishes after the second has begun, 1 != 2 and its payloads are dropped.
            var refresh = ++refreshes;

            // All preview images are requested at once; badges are refreshed only after every one
            // has arrived, unless a later refresh has started meanwhile.
            var payloads = await estates
                .Select(async estate =>
                {
                    var imageUri = new System.Uri(baseUri, estate.Preview);

                    return new EstateBadgesBinder.EstateBadgeBindPayload
                    {
                        Title = estate.Title,
                        Preview = await previewSource.GetPreview(imageUri),
                        Model = estate
                    };
                })
                .ToArray();
            if (refresh != refreshes) return;

            // The creator must produce EstateBadgeView instances, since both the bind and the
            // unbind callbacks cast to that type.
            badgesController.Refresh<EstateBadgesBinder.EstateBadgeBindPayload>(estateBadgeCreator, payloads,
                (payload, view) => EstateBadgesBinder.Bind((EstateBadgeView)view, payload),
                view => EstateBadgesBinder.Unbind((EstateBadgeView)view)
            );
        }

        private void ShowEstates(Estate[] data)
        {
            loading.SetActive(false);
            info.SetActive(true);
            estateProblem.text = "";
            // Refresh is not awaited: the panel switches to the list at once and the badges fill
            // in when the previews load (those of the latest list only); an error there is not
            // seen here.
            Refresh(data);

            // The badge click stream carries plain objects, so only estate payloads pass on, and
            // their estate is taken out for ClickEstate.
            badgesController.badgeClick.Where((o) => o is EstateBadgesBinder.EstateBadgeBindPayload)
                .Select((o) => ((EstateBadgesBinder.EstateBadgeBindPayload)o).Model)
                .Subscribe(ClickEstate)
                .AddTo(disposableViewElement);
        }

        private void ShowAuth()
        {
            // The loading indicator stays on behind the auth modal until a later state brings
            // estates or a problem.
            loading.SetActive(true);
            info.SetActive(false);
            estateProblem.text = "";
            monitorSpaceRouter.OpenAuthModal();
        }


        private void ShowProblem(R tag)
        {
            // Both loading and the list are hidden, so the localized text is the only content
            // left.
            loading.SetActive(false);
            info.SetActive(false);
            estateProblem.text = Localization.Localized(tag);
        }

        private void ClickEstate(Estate estate)
        {
            // The flag for which list is shown comes from the current state, so a click before any
            // state arrives is ignored.
            if (!estatePresenter.State.HasValue) return;
            tourPresenter.Dispatch(new TourIntent.ShowTours(estate, estatePresenter.State.Value.ShowPortfolioEstates));
            uiController.ClosePanel<EstateView>(this);
            uiController.ShowPanel<TourView>();
        }

        public void ClickToPortfolioEstates()
        {
            // The list is refreshed before it is shown, so its data is asked for at the moment it
            // becomes visible.
            estatePresenter.Dispatch(new EstateIntent.RefreshPortfolioEstates());
            estatePresenter.Dispatch(new EstateIntent.ToPortfolioEstates());
        }

        public void ClickToUserEstates()
        {
            // As above, for the user's own estates.
            estatePresenter.Dispatch(new EstateIntent.RefreshUserEstates());
            estatePresenter.Dispatch(new EstateIntent.ToUserEstates());
        }
    }
}
