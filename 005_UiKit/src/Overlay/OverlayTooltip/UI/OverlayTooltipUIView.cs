/*
 * While shown, follows the presenter's state and activates the tooltip only for non-null text.
 * Every frame it moves the tooltip to the mouse position. Hide drops the state subscription and
 * deactivates the tooltip, and the next Show subscribes again.
 */
using TMPro;
using UiKit.Base;
using UniRx;
using UnityEngine;
using Zenject;

namespace UiKit.Overlay.OverlayTooltip.UI
{
    /// <summary>
    /// The tooltip on the screen, next to the mouse.
    /// </summary>
    public class OverlayTooltipUIView : BaseView
    {
        [SerializeField] private RectTransform tooltip;
        [SerializeField] private TMP_Text text;

        [Inject] private OverlayTooltipUIPresenter presenter;

        private readonly CompositeDisposable disposable = new CompositeDisposable();

        public override void Show() => presenter.State.Subscribe(Render).AddTo(disposable);

        public override void Hide()
        {
            // Clear disposes the current subscription but leaves the composite usable, so a later
            // Show can add to it again.
            disposable.Clear();
            tooltip.gameObject.SetActive(false);
        }

        public override void ClickClose()
        {
        }

        private void Render(UIStatus status)
        {
            tooltip.gameObject.SetActive(status.Text != null);
            text.text = status.Text;
        }

        /// <summary>
        /// Runs in LateUpdate every frame, even while the tooltip is inactive, placing it at the
        /// mouse's screen position.
        /// </summary>
        private void LateUpdate() => tooltip.position = Input.mousePosition;
    }
}
