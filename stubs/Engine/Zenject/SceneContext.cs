// Stand-in for Zenject's SceneContext: the composition root of a scene. Run() creates the
// container (bound to itself), injects and runs each installer in the given order, resolves the
// NonLazy bindings, injects every MonoBehaviour of the scene (inactive ones included; the context,
// the installers and objects this container already injected are skipped), then calls Initialize
// on every bound IInitializable. Awake runs it if it has not run yet; a host that builds the scene
// in code sets Installers first (build the objects inactive, or call Run() itself).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    public class SceneContext : MonoBehaviour
    {
        [SerializeField] private List<MonoInstaller> monoInstallers = new List<MonoInstaller>();

        /// <summary>When true (the default), Awake calls Run().</summary>
        public bool autoRun = true;

        /// <summary>The installers, run in this order.</summary>
        public IEnumerable<MonoInstaller> Installers
        {
            get => monoInstallers;
            set
            {
                monoInstallers.Clear();
                if (value != null) monoInstallers.AddRange(value);
            }
        }

        /// <summary>The scene's container; null until Run().</summary>
        public DiContainer Container { get; private set; }

        public bool HasRun { get; private set; }

        private void Awake()
        {
            if (autoRun && !HasRun) Run();
        }

        public void Run()
        {
            if (HasRun) throw new ZenjectException("SceneContext.Run was called twice.");
            HasRun = true;
            Container = new DiContainer();

            for (var i = 0; i < monoInstallers.Count; i++)
            {
                var installer = monoInstallers[i];
                if (installer == null) throw new ZenjectException($"SceneContext: installer #{i} is null.");
                Container.Inject(installer);
                installer.InstallBindings();
            }

            Container.ResolveRoots();

            foreach (var behaviour in SceneBehaviours())
            {
                if (behaviour is SceneContext || behaviour is MonoInstallerBase) continue;
                if (Container.HasInjected(behaviour)) continue;
                Container.Inject(behaviour);
            }

            foreach (var initializable in Container.ResolveAll<IInitializable>())
            {
                initializable.Initialize();
            }
        }

        /// <summary>The scene's MonoBehaviours, inactive included: root objects in scene order, each depth first.</summary>
        private static List<MonoBehaviour> SceneBehaviours()
        {
            var result = new List<MonoBehaviour>();
            foreach (var root in FindObjectsOfType<Transform>(true).Where(t => t.parent == null))
            {
                result.AddRange(root.GetComponentsInChildren<MonoBehaviour>(true));
            }
            return result;
        }
    }
}
