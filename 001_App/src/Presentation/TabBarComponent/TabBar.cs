/*
 * Builds tab views from an ITabBarDelegate each time Delegate is set, and keeps selection in sync
 * in both directions. For each entry in TabsData it asks the delegate for a view, parents it under
 * this bar on the bar's layer, and subscribes it to CurrentTab. A click on the tab writes its
 * index back into CurrentTab. Views and subscriptions live until the next delegate change.
 */
using Boo.Lang;
using System;
using UniRx;
using UnityEngine;

namespace App.Presentation.TabBarComponent
{
    public class TabBar : MonoBehaviour
    {
        private readonly List<TabBase> tabs = new List<TabBase>();
        private readonly CompositeDisposable tabClickDisposable = new CompositeDisposable();
        private ITabBarDelegate _delegate;

        public ITabBarDelegate Delegate
        {
            get => _delegate;
            set {
                _delegate = value;
                OnDelegateChanged();
            }
        }

        void OnDelegateChanged()
        {
            // The tabs of the delegate before go first; return on null, so Create never reads a
            // null Delegate.
            Destroy();
            if (_delegate == null)
            {
                return;
            }
            Create();
        }

        private void Destroy()
        {
            foreach (var tab in tabs)
            {
                UnityEngine.Object.Destroy(tab.gameObject);
            }
            tabs.Clear();
            // Clear disposes every tab subscription but leaves the CompositeDisposable usable for
            // the next Create.
            tabClickDisposable.Clear();
        }

        private void Create()
        {
            for(int i = 0; i< Delegate.TabsData.Count; i++)
            {
                var tab = Delegate.MakeTab(i,Delegate.TabsData[i]);
                tab.transform.SetParent(transform, false);
                // Tabs take the bar's layer so any camera or raycast that filters by layer treats
                // them like the bar.
                tab.gameObject.layer = transform.gameObject.layer;
                // A per-iteration copy of i, so each lambda compares against its own tab's index.
                var key = i;
                Delegate.CurrentTab
                    .Subscribe(tabKey =>
                    {
                        // For example, CurrentTab set to 1 selects tab 1 and unselects all the
                        // others. A click on tab 0 sets the value back to 0.
                        if (tabKey == key)
                        {
                            tab.Select();
                            return;
                        }
                        tab.UnSelect();
                    })
                    .AddTo(tabClickDisposable);
                
                tab.Click.Subscribe(unit => Delegate.CurrentTab.Value = key)
                    .AddTo(tabClickDisposable);
                
                tabs.Add(tab);
            }
        }
    }
}
