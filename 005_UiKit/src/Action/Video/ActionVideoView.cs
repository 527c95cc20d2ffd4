using System.Linq;
using UiKit.Base;
using UniRx;
using UnityEngine;
using UnityEngine.Video;
using Zenject;

namespace UiKit.Action.Video
{
    /// <summary>
    /// Plays the video of a video action in the first of its popups that fits the display mode;
    /// the popups show the frames of the one video player.
    /// </summary>
    public class ActionVideoView : BaseView
    {
        [SerializeField] private VideoPlayer videoPlayer;
        [SerializeField] private ActionVideoBase[] videoViews;

        [Inject] private ActionVideoPresenter actionVideoPresenter;

        private readonly CompositeDisposable disposable = new CompositeDisposable();
        private ActionVideoBase shown;
        private string video;

        private void Awake()
        {
            videoPlayer.prepareCompleted += _ => shown?.Play();
        }

        public override void ClickClose() => actionVideoPresenter.Dispatch(new ActionVideoIntent.Close());

        public override void Hide()
        {
            ClickClose();
            disposable.Clear();
        }

        public override void Show()
        {
            actionVideoPresenter.State.Subscribe(Render).AddTo(disposable);
        }

        /// <summary>
        /// A new video stops the one before; no video, or none of the popups for the mode, closes it.
        /// </summary>
        private void Render(ActionVideoState state)
        {
            if (state.Video == video) return;
            video = state.Video;
            videoPlayer.Stop();
            shown?.Stop();
            foreach (var view in videoViews) view.gameObject.SetActive(false);
            shown = video == null ? null : videoViews.FirstOrDefault(view => view.CanPlay(state.IsVR));
            if (shown == null) return;
            shown.gameObject.SetActive(true);
            videoPlayer.url = video;
            videoPlayer.Play();
        }
    }
}
