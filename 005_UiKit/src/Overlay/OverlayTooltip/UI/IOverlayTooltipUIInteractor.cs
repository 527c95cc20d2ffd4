/*
 * Shows and hides a screen-space tooltip by its text, and streams the tooltip's UI status.
 */
using System;
using UiKit.Base;
using UiKit.Overlay.OverlayTooltip.World;

namespace UiKit.Overlay.OverlayTooltip.UI
{
    public interface IOverlayTooltipUIInteractor : IInteractor
    {
        void ShowUITooltip(string text);
        void HideUITooltip(string text);
        IObservable<UIStatus> TooltipUIAsObservable();
    }
}
