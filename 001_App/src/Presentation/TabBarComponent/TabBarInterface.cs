/*
 * The contract TabBar uses to get tab data, a shared selected index and tab views. TabDataBase is
 * an empty base for each tab's data.
 */
using System.Collections.Generic;
using UniRx;

namespace App.Presentation.TabBarComponent
{
    public interface ITabBarDelegate
    {
        IList<TabDataBase> TabsData { get; set; }
        ReactiveProperty<int> CurrentTab { get; }
        void InitTabs();
        TabBase MakeTab(int index, TabDataBase data);
    }

    public abstract class TabDataBase
    {
    }
}
