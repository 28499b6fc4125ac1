// Stand-in for Zenject.Context (Zenject 5): the base of the scene and project contexts; holds the installer lists
// (set by the start through Installers / ScriptableObjectInstallers / NormalInstallers) and runs a container:
// injects the installers and asks them for bindings, injects the hierarchy, resolves NonLazy, then starts a kernel.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    public abstract class Context : MonoBehaviour
    {
        [SerializeField]
        private List<MonoInstaller> _monoInstallers = new List<MonoInstaller>();

        [SerializeField]
        private List<ScriptableObjectInstaller> _scriptableObjectInstallers = new List<ScriptableObjectInstaller>();

        private readonly List<InstallerBase> _normalInstallers = new List<InstallerBase>();

        public IEnumerable<MonoInstaller> Installers
        {
            get => _monoInstallers;
            set => Replace(_monoInstallers, value);
        }

        public IEnumerable<ScriptableObjectInstaller> ScriptableObjectInstallers
        {
            get => _scriptableObjectInstallers;
            set => Replace(_scriptableObjectInstallers, value);
        }

        public IEnumerable<InstallerBase> NormalInstallers
        {
            get => _normalInstallers;
            set => Replace(_normalInstallers, value);
        }

        public abstract DiContainer Container { get; }

        // Installs and starts the container; roots are the objects this context owns (its scene, or itself).
        protected void RunContainer<TKernel>(DiContainer container, IEnumerable<GameObject> roots)
            where TKernel : MonoKernel
        {
            foreach (GameObject root in roots.ToList())
            {
                foreach (MonoBehaviour behaviour in DiContainer.InjectableMonoBehaviours(root))
                {
                    container.QueueForInject(behaviour);
                }
            }

            IEnumerable<IInstaller> installers = _normalInstallers.Cast<IInstaller>()
                .Concat(_scriptableObjectInstallers)
                .Concat(_monoInstallers);
            foreach (IInstaller installer in installers.ToList())
            {
                if (installer == null)
                {
                    throw new ZenjectException("Found a null installer in " + GetType().Name + " '" + name + "'");
                }

                container.Inject(installer);
                installer.InstallBindings();
            }

            container.FlushInjectQueue();
            container.ResolveNonLazy();
            container.FlushInjectQueue();
            gameObject.AddComponent<TKernel>().Initialize(container);
        }

        private static void Replace<T>(List<T> list, IEnumerable<T> items)
        {
            List<T> copy = items?.ToList() ?? new List<T>();
            list.Clear();
            list.AddRange(copy);
        }
    }
}
