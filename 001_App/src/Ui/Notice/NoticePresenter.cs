/*
 * Connects notice intents to the interactor and back to state. NoticeText intents are forwarded as
 * ChangeText, and every string the interactor emits, including its automatic ones, becomes a new
 * NoticeState.
 */
using UiKit.Base;
using Zenject;
using UniRx;
using UnityEngine;

namespace App.Ui.Notice {
    public class NoticePresenter : Presenter<NoticeState, NoticeIntent, INoticeInteractor> {
        public NoticePresenter(INoticeInteractor interactor) : base(interactor) {
        }

        protected override void Bind() {
            // Starts from a null-text state so views show nothing until text arrives.
            SetState(NoticeState.CreateEmptyState());
            intents
                .Where(intent => intent is NoticeIntent.NoticeText)
                .Select(intent => (NoticeIntent.NoticeText)intent)
                .Subscribe(ChangeTextIntent);
            interactor.TextAsObservable().Subscribe(ChangeState);
        }
        private void ChangeState(string obj) {
            SetState(NoticeState.ChangeText(obj));
        }

        private void ChangeTextIntent(NoticeIntent.NoticeText obj) {
            interactor.ChangeText(obj.Text);
        }
    }
}
