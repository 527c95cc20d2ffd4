/*
 * Opens the tour player's panels when the player UI is shown and stops the tour on a lobby
 * request. Show awaits the buttons bar first because the shadow panel is parented to the bar's
 * finishObject. The other panels are requested in order without waiting for each to finish.
 */
using Core.TourBuilder;
using Gateways.Modules.Loading;
using UnityEngine;
using UnityEngine.XR;
using App.Ui.Loading;
using App.Ui.Logo;
using App.Ui.ButtonsBar;
using App.Gateways.Repository.Module;
using App.Ui.Action.Image;
using App.Ui.Action.Dialog;
using App.Ui.ExitTour;
using App.Ui.Notice;
using App.Gateways.TourLauncher;
using App.Ui.Minimap;
using Domain.UseCases.CoreCases;
using UiKit.Base;
using UiKit.Highlighting;
using UiKit.Minimap;
using UiKit.Navigator;
using UiKit.Overlay;
using UiKit.Reticle;
using UiKit.WorldHighlighting;
using UiKit.ViewController;
using UiKit.Action.Map.World;
using UiKit.Action.Popup;
using UiKit.Action.Sound;
using UiKit.ActionVideoConnected;
using UiKit.Action.Map;
using Zenject;
using UiKit.Shadow;
using UiKit.Action.Map.Ui;
using UiKit.Action.Model;
using UiKit.Overlay.OverlayTooltip.UI;
using UiKit.Overlay.OverlayTooltip.World;
using UiKit.Action.Link;

namespace App.Ui.Navigator
{
    /// <inheritdoc cref="ITourPlayerNavigator"/>
    public class TourPlayerNavigator : BaseView, ITourPlayerNavigator
    {
        [Inject] private UIController uiController;
        [Inject] private StopLaunchedTour stopTour;
        [SerializeField] private Transform panelCanvas;
        [SerializeField] private Transform overlayCanvas;
        [SerializeField] private Transform reticleCanvas;

        public override void Hide() { }
        public override void ClickClose() { }

        public override async void Show()
        {
            // Nothing below runs until the bar is shown, so every other panel is requested after
            // it.
            var buttonsBarView = await uiController.ShowPanel<ButtonsBarView>(panelCanvas);
            // The returned results are discarded, so each call starts the next without waiting for
            // its panel to open.
            uiController.ShowPanel<LoadingConnectedView>(transform);
            uiController.ShowPanel<MinimapConnectedView>(transform);
            uiController.ShowPanel<ReticleView>(reticleCanvas);
            uiController.ShowPanel<OverlayView>(overlayCanvas);
            uiController.ShowPanel<OverlayTooltipUIView>(transform);
            uiController.ShowPanel<OverlayTooltipWorldView>(transform);
            uiController.ShowPanel<HighlightingView>(transform);
            uiController.ShowPanel<WorldHighlightingView>(transform);
            uiController.ShowPanel<ActionPopupView>(transform);
            uiController.ShowPanel<ActionSoundView>(transform);
            uiController.ShowPanel<ActionVideoConnectedView>(transform);
            uiController.ShowPanel<NoticeView>(transform);
            uiController.ShowPanel<ExitTourView>(transform);

            // Falls back to panelCanvas when the bar or its finishObject is missing, so the shadow
            // is still placed.
            uiController.ShowPanel<ShadowView>(buttonsBarView != null && buttonsBarView.finishObject != null ? buttonsBarView.finishObject.transform : panelCanvas);
        }

        /// <summary>
        /// Stopping the launched tour is the whole action, and no lobby view is opened here.
        /// </summary>
        public void ToLobby()
        {
            stopTour.Execute();
        }
    }
}
