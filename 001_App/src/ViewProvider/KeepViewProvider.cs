/*
 * Part of KeepViewProvider that receives the view prefab asset by Zenject injection.
 */
using Zenject;

namespace App.ViewProvider
{
    public partial class KeepViewProvider : IViewProvider
    {
        [Inject]
        public ViewProviderScriptableObject scriptableObj;
    }
}
