/*
 * Opens the desktop lobby's panels and windows and launches tours. Show places each lobby panel
 * under its serialized canvas, and tour launches pick a texture resolution before calling
 * LaunchTour. The window methods translate shared view types into their desktop counterparts
 * before handing off to the UI controller. Windows go under windowCanvas, so switching between
 * settings, download manager and sign-in replaces one window there.
 */
using Core.TourBuilder;
using UnityEngine;
using Application = UnityEngine.Application;
using App.Ui.ButtonsBar;
using App.Ui.Toast;
using App.Ui.Network;
using App.Ui.Update;
using Domain.Entities;
using Domain.UseCases.CoreCases;
using UiKit.Base;
using UiKit.Fade;
using UiKit.Folder;
using UiKit.Reticle;
using UiKit.TabEstates;
using UiKit.ViewController;
using UiKit.Auth;
using UiKit.Navigator;
using UiKit.Block;
using UiKit.OpenDownloadManager;
using UiKit.DownloadManager;
using UiKit.LaunchById;
using UiKit.Logout;
using UiKit.SettingsConnected;
using Zenject;

namespace App.Ui.Navigator
{
    /// <inheritdoc cref="ILobbyNavigator" />
    public class LobbyNavigator : BaseView, ILobbyNavigator
    {
        [SerializeField] private Transform panelCanvas;
        [SerializeField] private Transform windowCanvas;
        [SerializeField] private Transform tourEstateCanvas;
        [SerializeField] private Transform blockCanvas;
        [SerializeField] private Transform reticleCanvas;

        [Inject] private UIController uiController;
        [Inject] private LaunchTour launchTour;


        public override void Hide() { }
        public override void ClickClose() { }

        public override void Show()
        {
            uiController.ShowPanel<TabEstatesView>(transform);
            uiController.ShowPanel<FadeView>(transform);
            uiController.ShowPanel<BlockView>(blockCanvas);
            uiController.ShowPanel<UpdateView>(windowCanvas);
            uiController.ShowPanel<ToastConnectedView>(transform);
            uiController.ShowPanel<ButtonsBarView>(panelCanvas);
            uiController.ShowPanel<ReticleView>(reticleCanvas);
            uiController.ShowPanel<FolderView>(tourEstateCanvas);
        }

        public void LaunchTour(int tourId)
        {
            // A bare id has no stored persistence status, so the configured default streaming
            // resolution is used and no start point is given.
            launchTour.Execute(tourId, Configuration.Value<int>(Cfg.StreamingTexturesDefaultResolution), startPoint: null);
        }

        public void LaunchTour(TourBadge tour)
        {
            // Offline and deprecated tours reuse the texture resolution they were stored with, and
            // any other status falls back to the configured default.
            var resolution = tour.PersistenceStatus switch
            {
                TourPersistenceStatus.Offline offline => offline.TexturesResolution,
                TourPersistenceStatus.Deprecated deprecated => deprecated.TexturesResolution,
                _ => Configuration.Value<int>(Cfg.StreamingTexturesDefaultResolution)
            };
            launchTour.Execute(tour.Id, resolution, startPoint: null);
        }

        public void ShowWindow<T>() where T : BaseView
        {
            // Shared view types are mapped to desktop counterparts and the call recurses once. For
            // example, ShowWindow<LogoutView> becomes ShowWindow<SettingsConnectedView>, which
            // matches no branch and reaches uiController on windowCanvas. Matching is by exact
            // type, so subclasses of the mapped views go straight to uiController.
            if (typeof(T) == typeof(AuthView))
            {
                ShowWindow<Auth.AuthDesktopView>();
            }
            else if (typeof(T) == typeof(OpenDownloadManagerView))
            {
                ShowWindow<SettingsConnectedView>();
            }
            else if (typeof(T) == typeof(LogoutView))
            {
                ShowWindow<SettingsConnectedView>();
            }
            else if (typeof(T) == typeof(LaunchByIdView))
            {
                ShowWindow<LaunchById.LaunchByIdDesktopView>();
            }
            else
                uiController.ShowWindow<T>(windowCanvas);
        }

        public void HideWindowOrPanel<T>() where T : BaseView
        {
            // Uses the same mapping as ShowWindow, so hiding LogoutView or OpenDownloadManagerView
            // closes the shared settings window.
            if (typeof(T) == typeof(AuthView))
            {
                HideWindowOrPanel<Auth.AuthDesktopView>();
            }
            else if (typeof(T) == typeof(OpenDownloadManagerView))
            {
                HideWindowOrPanel<SettingsConnectedView>();
            }
            else if (typeof(T) == typeof(LogoutView))
            {
                HideWindowOrPanel<SettingsConnectedView>();
            }
            else if (typeof(T) == typeof(LaunchByIdView))
            {
                HideWindowOrPanel<LaunchById.LaunchByIdDesktopView>();
            }
            else
                uiController.HideWindowOrPanel<T>();
        }

        public void SwitchWindowsSettingsToDownloadManager()
        {
            // Both windows live under windowCanvas, and the controller swaps one for the other
            // there.
            uiController.SwitchWindows<SettingsConnectedView, DownloadManagerView>(windowCanvas);
        }

        public void SwitchWindowsDownloadManagerToSettings()
        {
            uiController.SwitchWindows<DownloadManagerView, SettingsConnectedView>(windowCanvas);
        }

        public void SwitchWindowsSettingsToAuth()
        {
            uiController.SwitchWindows<SettingsConnectedView, Auth.AuthDesktopView>(windowCanvas);
        }

        public void ApplicationQuit()
        {
            // Application here is the alias to UnityEngine.Application declared at the top of the
            // file.
            Application.Quit();
        }
    }
}
