/*
 * Builds lobby tab data from the serialized names, gives it to the delegate and attaches the
 * delegate to the tab bar. Every CurrentTab value is logged.
 */
using System.Linq;
using App.Presentation.LobbyTabBarComponent;
using App.Presentation.TabBarComponent;
using UniRx;
using UnityEngine;

namespace Tests.TabBarTest
{
    public class LobbyTabBarTestBehaviour : MonoBehaviour
    {
        [SerializeField] private TabBar tabBar;
        [SerializeField] private LobbyTabBarDelegate lobbyTabBarDelegate;
        [SerializeField] private string[] tabs;

        private void Start()
        {
            var dataSource = tabs.Select(s => new LobbyTabData(s));
            // Cast changes the sequence's element type to TabDataBase so it fits TabsData. The
            // list is filled before the delegate reaches tabBar.
            lobbyTabBarDelegate.TabsData = dataSource.Cast<TabDataBase>().ToList();
            tabBar.Delegate = lobbyTabBarDelegate;

            lobbyTabBarDelegate.CurrentTab.Subscribe(i => Debug.Log($"Selected {i}"));
        }
    }
}
