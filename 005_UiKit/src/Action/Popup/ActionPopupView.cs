/*
 * Unity view that mirrors the presenter's popup state onto several popup slots, each shown only in
 * the modes it is flagged for. Show points the VR canvas at the tracked camera, moves the optional
 * anchor under the central eye and subscribes to state. Hide dispatches Close, drops the
 * subscription and moves the anchor back under this transform.
 */
using System;
using Cysharp.Threading.Tasks;
using UiKit.Base;
using UiKit.Utils;
using Zenject;
using UniRx;
using UnityEngine;
using UiKit.Zenject;
using UiKit.Action.Popup;

namespace UiKit.Action.Popup
{
    public class ActionPopupView : BaseView
    {
        [Serializable]
        public class PopupObj
        {
            [SerializeField] private bool playTvMode;
            [SerializeField] private bool playVrMode;
            [SerializeField] private Popup popup;
            [SerializeField] private GameObject parent;

            public void Render(ActionPopupState state)
            {
                // A null state, a hidden state or a mode this slot is not flagged for all
                // deactivate the slot's parent object.
                if (state == null ||
                    !state.isShow ||
                    !CanPlay(state.IsVR))
                {
                    parent.SetActive(false);
                    return;
                }

                parent.SetActive(true);
                popup.Render(state);
            }

            /// <summary>
            /// A slot flagged for both modes always plays. A slot flagged for neither never does,
            /// so it stays inactive.
            /// </summary>
            private bool CanPlay(bool isVRmode)
                => (playTvMode && !isVRmode) ||
                   (playVrMode && isVRmode);
        }

        [SerializeField] private PopupObj[] popups;
        [SerializeField] private Transform attachToCamera;
        [SerializeField] private Canvas vrCanvas;

        /// <summary>
        /// Holds the state subscription made in Show, so Hide can release it with Clear.
        /// </summary>
        private CompositeDisposable disposable = new CompositeDisposable();

        [Inject] private ActionPopupPresenter actionPopupPresenter;
        [Inject] private CameraMarker cameraMarker;

        public override async void ClickClose()
        {
            // Close is dispatched after the current frame ends, not inside the click handler
            // itself.
            await UniTask.WaitForEndOfFrame();
            actionPopupPresenter.Dispatch(new ActionPopupIntent.Close());
        }
        
        public override void Hide()
        {
            actionPopupPresenter.Dispatch(new ActionPopupIntent.Close());
            // Close is dispatched while the subscription is still live, so a synchronous state
            // update can still reach Render and deactivate the slots.
            disposable.Clear();
            
            if (attachToCamera != null)
                attachToCamera.SetParent(transform);
        }

        public override void Show()
        {
            if (vrCanvas != null)
                vrCanvas.worldCamera = cameraMarker.Camera;
            
            if (attachToCamera != null)
            {
                // A zeroed local pose places the anchor exactly at the eye, and it then moves with
                // its new parent.
                attachToCamera.SetParent(cameraMarker.CentralEyePosition);
                attachToCamera.localPosition = Vector3.zero;
                attachToCamera.localRotation = Quaternion.identity;
            }

            // ReactiveProperty pushes its current value on subscribe, so the latest state renders
            // at once.
            actionPopupPresenter.State.Subscribe(Render).AddTo(disposable);
        }

        private void Render(ActionPopupState state)
        {
            foreach (var c in popups)
            {
                c.Render(state);
            }
        }
    }
}
