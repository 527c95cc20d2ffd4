/*
 * Provides BaseView-derived views by type, optionally under a given Transform, and closes them.
 */
using App.View;
using JetBrains.Annotations;
using UnityEngine;
using Zenject;

namespace App.ViewProvider
{
    [UsedImplicitly]
    public interface IViewProvider
    {
        T GetView<T>(Transform transform = null) where T : BaseView;
        void Close<T>(T view) where T : BaseView;
    }
}
