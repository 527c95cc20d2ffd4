/*
 * Overlay contract. It streams overlay data keyed by string, visibility, settings-change signals
 * and the map of overlay elements. It accepts element-map changes, overlay resets and action
 * execution at a world position.
 */
using Cysharp.Threading.Tasks;
using UiKit.Base;
using System;
using System.Collections.Generic;
using Core.TourModules.OverlayModule;
using UniRx;
using UnityEngine;

namespace UiKit.Overlay
{
    public interface IOverlayInteractor : IInteractor
    {
        IObservable<Dictionary<string, Core.TourModules.OverlayModule.Overlay>> OverlaysAsObservable();
        IObservable<bool> ShowAsObservable();
        IObservable<Unit> ChangedSettingsAsObservable();
        /// <summary>
        /// Elements are keyed by string, in the same dictionary shape that ChangeOverlayElements
        /// takes.
        /// </summary>
        IObservable<Dictionary<string, IOverlayElement>> ChangeOverlayElementsAsObservable();
        void ResetOverlays();
        /// <summary>
        /// Runs the actions named by the ids at a world position.
        /// </summary>
        void ExecuteAction(string[] actionIds, Vector3 position);
        void ChangeOverlayElements(Dictionary<string, IOverlayElement> elements);
    }
}
