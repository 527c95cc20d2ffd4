/*
 * Keeps the popup state up to date. Popups from the interactor and Close intents rebuild the state
 * but keep its VR flag. A mode change replaces the state with a hidden one for the new mode, so
 * switching between TV and VR closes any open popup.
 */
using Core.TourModules.ActionModule;
using Cysharp.Threading.Tasks;
using Domain.Entities;
using UiKit.Base;
using UniRx;
using UnityEngine;

namespace UiKit.Action.Popup
{
    public class ActionPopupPresenter
        : Presenter<ActionPopupState, ActionPopupIntent, IActionPopupInteractor>
    {
        public ActionPopupPresenter(IActionPopupInteractor interactor,
            IChangeModeInteractor changeModeInteractor)
            : base(interactor)
        {
            changeModeInteractor.IsVRAsObservable().Subscribe(ChangeMode);
            // Applies the current mode at once instead of waiting for the observable to emit.
            ChangeMode(changeModeInteractor.Get());
        }

        protected override void Bind()
        {
            SetState(ActionPopupState.CreateEmptyState());
            interactor.ActionPopupAsObservable().Subscribe(action => { ChangePopup(action.Item1, action.Item2); });

            intents
                .Where(intent => intent is ActionPopupIntent.Close)
                .Select(intent => (ActionPopupIntent.Close)intent)
                .Subscribe(ClosePopup);
        }

        private void ChangePopup(ActionPopup action, Vector3 position)
        {
            // Passing the current state lets the new one inherit IsVR. A null action produces a
            // hidden state.
            SetState(ActionPopupState.CreateState(action, position, State.Value));
        }

        private void ClosePopup(ActionPopupIntent.Close intent)
        {
            // Closing goes through the null-popup path, which hides the popup but keeps the
            // current mode.
            ChangePopup(null, Vector3.zero);
        }

        private void ChangeMode(bool isVR)
        {
            SetState(ActionPopupState.CreateState(isVR));
        }
    }
}
