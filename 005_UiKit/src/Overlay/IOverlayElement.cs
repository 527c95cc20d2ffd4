/*
 * A clickable overlay element. It is filled from overlay data and a language, and exposes its game
 * object, tooltip text and collider.
 */
using Core.TourModules.OverlayModule;
using Domain.Entities;
using UnityEngine;

namespace UiKit.Overlay
{
    public interface IOverlayElement
    {
        void SetInfo(Core.TourModules.OverlayModule.Overlay overlay, string lang);

        GameObject GameObject { get; }

        string Tooltip { get; }

        void Click();

        Collider Collider { get; }
    }
}
