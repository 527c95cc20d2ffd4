/*
 * Shows notice text on a panel attached to the camera's central eye while this view is shown. Each
 * non-empty state activates the panel and restarts a five-second timer. Update counts that timer
 * down. When it runs out, or a key is pressed after the first second, the view dispatches a null
 * text so the presenter clears the state, and the following render hides the panel.
 */
using System;
using TMPro;
using UiKit.Base;
using UiKit.Utils;
using UniRx;
using UnityEngine;
using Zenject;

namespace App.Ui.Notice {
    public class NoticeView : BaseView {
        
        [SerializeField] private Transform attachToCamera;
        
        [SerializeField] private TextMeshProUGUI text;

        [Inject] private NoticePresenter noticePresenter;
        [Inject] private CameraMarker cameraMarker;

        private readonly CompositeDisposable disposable = new CompositeDisposable();

        private const float maxTime = 5;
        /// <summary>
        /// A value of -1 means no notice is being timed; Update counts down only while it is
        /// positive.
        /// </summary>
        private float timer = -1;

        public override void ClickClose() {
        }

        public override void Hide() {
            // Clears the text through the presenter before unsubscribing, so the shared state
            // holds no notice the next time Show runs.
            noticePresenter.Dispatch(new NoticeIntent.NoticeText(null));
            attachToCamera.SetParent(transform);
            disposable.Clear();
        }

        public override void Show() {
            // Reparenting and then zeroing the local pose pins the panel exactly at the eye; Hide
            // moves it back under this view.
            attachToCamera.SetParent(cameraMarker.CentralEyePosition);
            attachToCamera.localPosition=Vector3.zero;
            attachToCamera.localRotation=Quaternion.identity;            
            noticePresenter.State.Subscribe(Render).AddTo(disposable);
        }

        private void Render(NoticeState state) {
            if( state == null || string.IsNullOrEmpty(state.Text)){
                timer = -1;   
                attachToCamera.gameObject.SetActive(false);
                return;
            }
            timer = maxTime;
            attachToCamera.gameObject.SetActive(true);
            text.text = state.Text;
        }

        void Update() {
            if (timer > 0) {
                timer -= Time.deltaTime;
                // timer + 1 < maxTime means over one second has passed (timer 3.8 gives 4.8 < 5),
                // so key presses in the first second do not close the notice.
                if (timer < 0 || (Input.anyKeyDown && timer + 1 < maxTime)) {
                    timer = -1;
                    noticePresenter.Dispatch(new NoticeIntent.NoticeText(null));
                }
            }            
        }
    }
}
