/*
 * Update prompt view. Show dispatches a check and renders the presenter state, and Hide drops that
 * subscription. The panel appears only when an update is available; it then shows the message and
 * hides the skip button for critical updates. The buttons either dispatch Update with the URL from
 * the current state, or dispatch Skip and close this view through the lobby navigator.
 */
using System;
using Domain.Entities;
using TMPro;
using UiKit.Base;
using UiKit.Navigator;
using UniRx;
using UnityEngine;
using Zenject;

namespace App.Ui.Update {
    public class UpdateView : BaseView {
        [SerializeField] private TextMeshProUGUI message;
        [SerializeField] private GameObject updateObj;
        [SerializeField] private GameObject skipButton;

        [Inject] private UpdatePresenter updatePresenter;
        [Inject] private ILobbyNavigator lobbyNavigator;
        
        CompositeDisposable disposable = new CompositeDisposable();

        public override void Show() {
            updatePresenter.Dispatch(new UpdateIntent.CheckForUpdate());
            Subscribe(updatePresenter.State);
        }
        
        public override void Hide() {
            Unsubscribe();
        }

        public override void ClickClose() {
        }

        protected void Subscribe(IObservable<UpdateState> obs) {
            obs.Subscribe(Render)
               .AddTo(disposable);
        }

        protected void Unsubscribe() {
            disposable.Clear();
        }

        protected void Render(UpdateState state) {
            // A null state or an unavailable update hides the whole panel, including both buttons.
            if (state == null || !state.UpdateAvailable) {
                updateObj.SetActive(false);
                return;
            }
            updateObj.SetActive(true);
            message.text = state.Message;
            skipButton.SetActive(!state.IsCritical);
        }

        public void ClickUpdate() {
            // Reads the URL from the latest state; this button is visible only while that state
            // holds an available update.
            updatePresenter.Dispatch(new UpdateIntent.Update(updatePresenter.State.Value.UpdUrl));
        }

        public void ClickSkip() {
            updatePresenter.Dispatch(new UpdateIntent.Skip());
            lobbyNavigator.HideWindowOrPanel<UpdateView>();
        }
    }
}
