/*
 * Shows a world-space tooltip at a position with a surface normal, hides it by text, and streams
 * the tooltip's world status.
 */
using System;
using UiKit.Base;
using UiKit.Overlay.OverlayTooltip.UI;
using UnityEngine;

namespace UiKit.Overlay.OverlayTooltip.World
{
    public interface IOverlayTooltipWorldInteractor : IInteractor
    {
        void HideWorldTooltip(string text);
        void ShowWorldTooltip(string text, Vector3 position, Vector3 normal);
        IObservable<WorldStatus> TooltipWorldAsObservable();
    }
}
