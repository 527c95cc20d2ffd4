/*
 * Gives TabBar the lobby's two tabs, localized as "my tours" and "demo tours", and builds a view
 * for each. InitTabs fills TabsData. MakeTab creates the prefab that fits an index and copies the
 * title into it. CurrentTab holds the selected index and starts at 0. InitTabs must run before
 * MakeTab, because the prefab choice reads TabsData.Count.
 */
using App.Presentation.TabBarComponent;
using Domain.Entities;
using UniRx;
using UnityEngine;

namespace App.Presentation.LobbyTabBarComponent
{
    public class LobbyTabBarDelegate : MonoBehaviour, ITabBarDelegate
    {
        public enum LobbyTabs
        {
            MyTours = 0,
            DemoTours = 1
        }
        
        [SerializeField] LobbyTab tabLeftPrefab;
        [SerializeField] LobbyTab tabMidPrefab;
        [SerializeField] LobbyTab tabRightPrefab;
        public System.Collections.Generic.IList<App.Presentation.TabBarComponent.TabDataBase> TabsData { get; set; }
        public ReactiveProperty<int> CurrentTab { get; } = new ReactiveProperty<int>();

        public void InitTabs()
        {
            // A Boo.Lang list is used here; it is handed out through the IList property.
            var data = new Boo.Lang.List<App.Presentation.TabBarComponent.TabDataBase>();
            var tab  = new LobbyTabData(Localization.Localized(R.MyTours));
            data.Add(tab);
            tab =  new LobbyTabData(Localization.Localized(R.DemoTours));
            data.Add(tab);
            TabsData    = data;
        }

        public App.Presentation.TabBarComponent.TabBase MakeTab(int index, App.Presentation.TabBarComponent.TabDataBase data)
        {
            // The cast only accepts LobbyTabData; any other TabDataBase throws
            // InvalidCastException.
            var dt  = (LobbyTabData)data;
            var tab = Instantiate(SelectPrefabByTabIndex(index));
            tab.Title = dt.Title;
            return tab;
        }

        /// <summary>
        /// Index 0 takes the left prefab, the last index takes the right one, and any index in
        /// between takes the middle one. With the two tabs from InitTabs, 0 is left and 1 is right,
        /// so the middle prefab goes unused. A single tab would get the left prefab because that
        /// check comes first.
        /// </summary>
        LobbyTab SelectPrefabByTabIndex(int index)
        {
            if ( index < 0 || index >= TabsData.Count)
            {
                throw new System.IndexOutOfRangeException();
            }
            if(index==0)
            {
                return tabLeftPrefab;
            }
            if(index == TabsData.Count -1)
            {
                return tabRightPrefab;
            }
            return tabMidPrefab;
        }
    }

    public class LobbyTabData : App.Presentation.TabBarComponent.TabDataBase
    {
        public string Title { get; }
        public LobbyTabData(string title)
        {
            this.Title = title;
        }
    }
}
