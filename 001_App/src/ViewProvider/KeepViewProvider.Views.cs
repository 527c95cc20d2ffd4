using System.Collections.Generic;
using System.Linq;
using App.View;
using UnityEngine;
using Zenject;

namespace App.ViewProvider
{
    /// <summary>
    /// Makes each view once and keeps it: closing hides it, and the next request shows it again.
    /// </summary>
    public partial class KeepViewProvider
    {
        [Inject]
        public DiContainer container;

        private readonly List<BaseView> kept = new List<BaseView>();

        public T GetView<T>(Transform transform = null) where T : BaseView
        {
            var view = kept.OfType<T>().FirstOrDefault();
            if (view == null)
            {
                view = Object.Instantiate(scriptableObj.view.OfType<T>().First(), transform);
                container.Inject(view);
                kept.Add(view);
            }
            return view;
        }

        public void Close<T>(T view) where T : BaseView => view.gameObject.SetActive(false);
    }
}
