/*
 * Adapts the overlay controller, dollhouse, settings and action use cases into the observables and
 * commands the overlay presenter works with. Two plain subjects carry events that start in the
 * view: a reset, and a new map of overlay elements. Being plain subjects, they reach only the
 * subscribers present at the moment of the call, and nothing is replayed to later ones.
 */
using System;
using System.Collections.Generic;
using Core.TourModules.OverlayModule;
using Domain.UseCases;
using Domain.UseCases.ActionCases;
using UiKit.Settings;
using UniRx;
using UnityEngine;

namespace UiKit.Overlay
{
    /// <summary>
    /// The overlays the launcher hands over, shown but in the dollhouse; their clicks run their
    /// actions.
    /// </summary>
    public class OverlayInteractor : IOverlayInteractor
    {
        private readonly OverlayController overlayController;
        private readonly DollhouseUseCase dollhouseUseCase;
        private readonly SettingsUseCase settingsUseCase;
        private readonly ExecuteActionUseCase executeActionUseCase;
        private readonly Subject<Unit> reset = new Subject<Unit>();
        private readonly Subject<Dictionary<string, IOverlayElement>> elements = new Subject<Dictionary<string, IOverlayElement>>();

        public OverlayInteractor(OverlayController overlayController, DollhouseUseCase dollhouseUseCase, SettingsUseCase settingsUseCase,
            ExecuteActionUseCase executeActionUseCase)
        {
            this.overlayController = overlayController;
            this.dollhouseUseCase = dollhouseUseCase;
            this.settingsUseCase = settingsUseCase;
            this.executeActionUseCase = executeActionUseCase;
        }

        /// <summary>The current overlays first, then each change; a reset sends them again.</summary>
        public IObservable<Dictionary<string, Core.TourModules.OverlayModule.Overlay>> OverlaysAsObservable() =>
            overlayController.Overlays.Merge(reset.Select(_ => overlayController.Overlays.Value));

        /// <summary>
        /// Visibility is the inverse of the dollhouse flag: in the dollhouse gives false, out of it
        /// gives true.
        /// </summary>
        public IObservable<bool> ShowAsObservable() => dollhouseUseCase.IsInDollhouseAsObservable().Select(inDollhouse => !inDollhouse);

        public IObservable<Unit> ChangedSettingsAsObservable() => settingsUseCase.ChangedSettingsAsObservable();

        public IObservable<Dictionary<string, IOverlayElement>> ChangeOverlayElementsAsObservable() => elements;

        public void ResetOverlays() => reset.OnNext(Unit.Default);

        /// <summary>
        /// The action ids and the world position of the click are passed unchanged to the action
        /// use case.
        /// </summary>
        public void ExecuteAction(string[] actionIds, Vector3 position) => executeActionUseCase.Execute(actionIds, position);

        /// <summary>
        /// The map is forwarded as given; observers receive the same dictionary instance.
        /// </summary>
        public void ChangeOverlayElements(Dictionary<string, IOverlayElement> overlayElements) => elements.OnNext(overlayElements);
    }
}
