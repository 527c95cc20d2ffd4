using System.Collections.Generic;
using UniRx;

namespace App.Presentation.TabBarComponent
{
    public interface ITabBarDelegate
    {
        IList<TabDataBase> TabsData { get; }
        /// <summary>
        /// Index is the tab's position in TabsData; CurrentTab holds the selected one.
        /// </summary>
        TabBase MakeTab(int index, TabDataBase data);
        ReactiveProperty<int> CurrentTab { get; }
    }
}
