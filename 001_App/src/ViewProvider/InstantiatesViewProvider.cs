/*
 * Creates views by cloning the first prefab of the requested type from the injected asset,
 * optionally under a parent. Zenject injection then runs on the clone so its fields are filled.
 * Close destroys the view's GameObject.
 */
using App.View;
using Castle.Core.Internal;
using Zenject;
using Object = UnityEngine.Object;

namespace App.ViewProvider
{
    public class InstantiatesViewProvider : IViewProvider
    {
        [Inject]
        public DiContainer container;
        
        [Inject]
        public ViewProviderScriptableObject scriptableObj;
        
        public void Close<T>(T view) where T : BaseView
        {
            Object.Destroy(view.gameObject);
        }

        public T GetView<T>(UnityEngine.Transform transform = null) where T : BaseView
        {
            // Uses the first prefab of type T in the list; if none matches, prefab is null and
            // Instantiate fails.
            var prefab = scriptableObj.view.Find(x => x is T) as T;
            
            T instance;
            if(transform != null)
                instance = Object.Instantiate(prefab, transform);
            else 
                instance = Object.Instantiate(prefab);
            
            // Instantiate runs Awake on an active clone before this line, so Awake cannot use
            // injected fields.
            container.Inject(instance);
            return instance;
        }
    }
}
