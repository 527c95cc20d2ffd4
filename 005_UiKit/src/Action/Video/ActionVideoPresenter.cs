/*
 * Presenter for the video popup. It folds the interactor streams and mode changes into
 * ActionVideoState through SetState. Each handler builds the next state from State.Value, so each
 * change replaces one part and keeps the rest.
 */
using System.Linq;
using UiKit.Base;
using UniRx;
using UnityEngine;

namespace UiKit.Action.Video
{
    public class ActionVideoPresenter : Presenter<ActionVideoState, ActionVideoIntent, IActionVideoInteractor>
    {
        public ActionVideoPresenter(IActionVideoInteractor interactor, IChangeModeInteractor changeModeInteractor) : base(interactor)
        {
            changeModeInteractor.IsVRAsObservable()
                .Subscribe(ChangeMode);
            // The current mode is applied at once, besides the later changes from the stream.
            ChangeMode(changeModeInteractor.Get());
        }

        protected override void Bind()
        {
            // Bind starts from the empty state before the streams can deliver anything.
            SetState(ActionVideoState.CreateEmptyState());
            interactor.ActionVideoAsObservable()
                      .Subscribe(ChangeVideo);
            interactor.TourObjectAsObservable()
                      .Subscribe(ChangeTour);
            intents.Where(intent => intent is ActionVideoIntent.Close)
                .Select(intent => (ActionVideoIntent.Close)intent)
                .Subscribe(ClosePopup);
        }

        private void ChangeTour(Core.ITourObject tourObject)
        {
            SetState(ActionVideoState.CreateState(tourObject, State.Value));
        }

        private void ClosePopup(ActionVideoIntent.Close intent)
        {
            // Closing clears the video and its position but keeps the mode and the tour.
            SetState(ActionVideoState.CreateState(null, Vector3.zero, State.Value));
        }

        private void ChangeVideo((string url, Vector3 postion) action)
        {
            SetState(ActionVideoState.CreateState(action.url, action.postion, State.Value));
        }

        /// <summary>
        /// A mode switch also drops the shown video, through the bool overload of CreateState.
        /// </summary>
        private void ChangeMode(bool isVR)
        {
            SetState(ActionVideoState.CreateState(isVR, State.Value));
        }
    }
}
