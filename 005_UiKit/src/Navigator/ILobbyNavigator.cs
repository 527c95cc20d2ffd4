/*
 * Lobby navigation: show or hide windows by view type, switch between settings, download manager
 * and auth, launch tours by id or badge, and quit the application.
 */
using UiKit.Base;
using Domain.Entities;

namespace UiKit.Navigator
{
	public interface ILobbyNavigator
	{
		void ShowWindow<T>() where T : BaseView;
		void HideWindowOrPanel<T>() where T : BaseView;

		void SwitchWindowsSettingsToDownloadManager();
		void SwitchWindowsDownloadManagerToSettings();
		void SwitchWindowsSettingsToAuth();

		void LaunchTour(int tourId);
		void LaunchTour(TourBadge tour);

		void ApplicationQuit();
	}
}
