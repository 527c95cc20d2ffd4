/*
 * Routes update-screen intents to the interactor and turns its check results into UpdateState.
 * Each intent type has its own filtered subscription: CheckForUpdate starts a check, Update opens
 * the URL carried by the intent, and Skip skips the current update. Results arrive later on the
 * interactor's stream and replace the state.
 */
using UniRx;
using Domain.Entities;
using UiKit.Base;
using Zenject;

namespace App.Ui.Update {
    public class UpdatePresenter : Presenter<UpdateState, UpdateIntent, IUpdateInteractor>
    {
        public UpdatePresenter(IUpdateInteractor interactor) : base(interactor)
        {
        }

        protected override void Bind()
        {
            // The first state reports no update, so views keep the update panel hidden until a
            // result arrives.
            SetState(new UpdateState());
            intents
                .Where(intent => intent is UpdateIntent.CheckForUpdate)
                .Select(intent => (UpdateIntent.CheckForUpdate)intent)
                .Subscribe(CheckForUpdate);
            intents
                .Where(intent => intent is UpdateIntent.Update)
                .Select(intent => (UpdateIntent.Update)intent)
                .Subscribe(Update);
            intents
                .Where(intent => intent is UpdateIntent.Skip)
                .Select(intent => (UpdateIntent.Skip)intent)
                .Subscribe(Skip);
            interactor.UpdateAsObservable()
                .Subscribe(ChangeUpdateState);
        }

        private void Skip(UpdateIntent.Skip obj) {
            interactor.Skip();
        }

        private void Update(UpdateIntent.Update obj) {
            interactor.Update(obj.Url);
        }

        private void CheckForUpdate(UpdateIntent.CheckForUpdate obj) {
            interactor.CheckForUpdate();
        }

        private void ChangeUpdateState(Either<CheckUpdateProblem, UpdateInfo> either) {
            either.Match(
                problem => {
                    // Both failure kinds produce the same no-update state.
                    SetState(new UpdateState(problem));
                },
                info => {
                    // The language is read when each result arrives, so the message matches the
                    // setting at that time.
                    string lang = Configuration.Value<string>(Cfg.Launguage);
                    SetState(new UpdateState(info, lang));
                });
        }
    }
}
