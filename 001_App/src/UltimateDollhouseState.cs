/*
 * Tracks, for the loaded tour, whether the view is regular or dollhouse and whether the tour lacks
 * a dollhouse module, and exposes both as reactive properties. Awake subscribes to tour changes to
 * pick up each new tour's module. TryChangeState starts the module's transitions and mirrors the
 * requested view in IsRegular.
 */
using App.Gateways.TourLauncher;
using Core;
using Core.TourModules.DollhouseModule;
using UniRx;
using UnityEngine;

namespace App {
    public class UltimateDollhouseState : MonoBehaviour {
        /// <summary>
        /// Starts as true, meaning the regular view.
        /// </summary>
        public ReactiveProperty<bool> IsRegular = new ReactiveProperty<bool>(true);
        /// <summary>
        /// True while no tour is loaded or when the loaded tour has no dollhouse module.
        /// </summary>
        public ReactiveProperty<bool> IsDollohuseDed = new ReactiveProperty<bool>(true);
        public TourLauncher launcher;

        private DollhouseModule dollhouse;
        private System.IDisposable pointSubscription;
        
        /// <summary>
        /// Requests a switch to the regular view (true) or the dollhouse view (false); ignored with
        /// no module, while a transition runs, or when already in the requested view.
        /// </summary>
        public void TryChangeState(bool toRregular) {
            if (dollhouse == null)
                return;

            // Requests are ignored while a transition in either direction is running.
            if (dollhouse.TransactionState.Value == DollhouseModule.DollhouseModuleTransactionState.ToDollhouse ||
                dollhouse.TransactionState.Value == DollhouseModule.DollhouseModuleTransactionState.ToRegular)
                return;

            if (dollhouse.IsInDollhouse == !toRregular)
                return;

            if (!toRregular) {
                if (dollhouse.IsInDollhouse)
                    return;
                
                dollhouse.ToDollhouse();

                IsRegular.Value = false;
            }
            else {
                if (!dollhouse.IsInDollhouse)
                    return;
                
                dollhouse.ToRegular();
                
                IsRegular.Value = true;
            }
        }

        public void Awake() {
            launcher.OnTourChanged.Subscribe(tourObject => {
                // The previous tour's point subscription is dropped on every tour change.
                pointSubscription?.Dispose();
                if (tourObject == null) {
                    dollhouse = null;
                    IsDollohuseDed.Value = true;
                } else {
                    dollhouse = tourObject.GetModule<DollhouseModule>();
                    IsDollohuseDed.Value = dollhouse == null;

                    // Every RawPoint emission sets IsRegular to true without calling the module.
                    pointSubscription = tourObject.RawPoint.Subscribe(_ => {
                        IsRegular.Value = true;
                    });

                    // Each newly loaded tour starts in the regular view.
                    IsRegular.Value = true;
                }
            });
        }
    }
}
