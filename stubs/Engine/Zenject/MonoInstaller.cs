// Stand-in for Zenject's MonoInstallerBase / MonoInstaller: a scene component whose
// InstallBindings adds bindings to the container of the SceneContext that runs it.
using UnityEngine;

namespace Zenject
{
    public class MonoInstallerBase : MonoBehaviour
    {
        [Inject] private DiContainer container = null;

        /// <summary>The container being installed (set when the SceneContext injects the installer).</summary>
        protected DiContainer Container => container;

        public virtual void InstallBindings()
        {
            throw new ZenjectException($"{GetType().Name} does not override InstallBindings.");
        }
    }

    public class MonoInstaller : MonoInstallerBase
    {
    }
}
