/*
 * Merges two toast sources into ToastState: toasts dispatched as ShowToast intents and toasts
 * emitted by the interactor. Both ShowToast overloads wrap the toast in a new state and pass it to
 * the same SetState.
 */
using System;
using UiKit.Base;
using UniRx;

namespace UiKit.Toast
{
    public class ToastPresenter : Presenter<ToastState, ToastIntent, IToastInteractor>
    {
        public ToastPresenter(IToastInteractor interactor) : base(interactor)
        {
        }

        protected override void Bind()
        {
            intents.Where(intent => intent is ToastIntent.ShowToast)
                .Select(intent => (ToastIntent.ShowToast)intent)
                .Subscribe(ShowToast);

            interactor.Observe()
                .Subscribe(ShowToast);
        }

        private void ShowToast(Toast obj) => SetState(new ToastState(obj));
        private void ShowToast(ToastIntent.ShowToast obj) => SetState(new ToastState(obj.Toast));
    }
}
