/*
 * Asset listing view prefabs that providers search by type, created from the Custom asset menu.
 */
using App.View;
using UnityEngine;

namespace App.ViewProvider
{
    [CreateAssetMenu(fileName = "ViewProviderScriptableObject", menuName = "Custom/ViewProviderScriptableObject", order = 1)]
    public class ViewProviderScriptableObject : ScriptableObject
    {
        public BaseView[] view;
    }
}
