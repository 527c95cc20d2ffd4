/*
 * Exits a running tour when the right-hand controller's Menu button is held until the loading
 * timer finishes. Show attaches the timer to the central eye so it follows the head, shows the
 * timer on press and hides it on release, and stops the tour on the timer's first end signal. Hide
 * undoes each of these.
 */
using System;
using App.Ui.Loading;
using Core.TourBuilder;
using Cysharp.Threading.Tasks;
using Domain.Entities;
using Domain.UseCases.CoreCases;
using Gateways.TourLauncher;
using HTC.UnityPlugin.Vive;
using TMPro;
using UiKit.Base;
using UiKit.ExitTour;
using UiKit.Navigator;
using UiKit.Utils;
using UniRx;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using Zenject;

namespace App.Ui.ExitTour
{
    public class ExitTourView : BaseView
    {
        [SerializeField] private LoadingTimer loadingTimer;
        [SerializeField] private Transform attachToCamera;

        [Inject] private StopLaunchedTour stopLaunchedTour;
        [Inject] private CameraMarker cameraMarker;

        private readonly CompositeDisposable disposable = new();
        private Transform parent;

        public override void ClickClose()
        {
            
        }

        public override void Hide()
        {
            disposable.Clear();
            // Removing the same method groups that Show added keeps handlers from piling up when
            // the view is shown again.
            ViveInput.RemovePressDown(HandRole.RightHand, ControllerButton.Menu, InputEscapeDown);
            ViveInput.RemovePressUp(HandRole.RightHand, ControllerButton.Menu, InputEscapeUp);
            
            // Reparenting back under this view keeps the timer from staying on the camera after
            // the view is hidden.
            attachToCamera.SetParent(transform);
        }

        public override void Show()
        {
            // Take(1) ends the subscription after the first end signal, so one hold stops the tour
            // once.
            loadingTimer.EndTime().Take(1).Subscribe(Exit).AddTo(disposable);
            ViveInput.AddPressDown(HandRole.RightHand, ControllerButton.Menu, InputEscapeDown);
            ViveInput.AddPressUp(HandRole.RightHand, ControllerButton.Menu, InputEscapeUp);
            
            attachToCamera.SetParent(cameraMarker.CentralEyePosition);
            attachToCamera.localPosition = Vector3.zero;
            attachToCamera.localRotation = Quaternion.identity;
        }

        private void InputEscapeDown()
        {
            InputEscape(true);
        }

        private void InputEscapeUp()
        {
            InputEscape(false);
        }

        private void InputEscape(bool show)
        {
            loadingTimer.SetActive(show);
        }

        private void Exit(Unit obj)
        {
            stopLaunchedTour.Execute();
        }
    }
}
