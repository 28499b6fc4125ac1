// Stand-in for Zenject.ProjectContext (Zenject 5): the one context of the process, parent of every scene's container,
// kept across scene loads. Unity loads it from a prefab; here the start calls the stand-in-only Create(installers).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    public class ProjectContext : Context
    {
        private static ProjectContext _instance;
        private DiContainer _container;

        public static ProjectContext Instance => _instance != null ? _instance : Create(Enumerable.Empty<IInstaller>());

        public override DiContainer Container => _container;

        // Stand-in only: makes the project context (replacing an earlier one) from any kind of installers, in order of kind
        // as Zenject installs them: plain installers, then ScriptableObjectInstallers, then MonoInstallers. Root
        // MonoInstaller objects move under the context's object, as on Zenject's ProjectContext prefab.
        public static ProjectContext Create(IEnumerable<IInstaller> installers)
        {
            if (_instance != null)
            {
                Object.DestroyImmediate(_instance.gameObject);
            }

            var gameObject = new GameObject("ProjectContext");
            Object.DontDestroyOnLoad(gameObject);
            _instance = gameObject.AddComponent<ProjectContext>();
            List<IInstaller> list = installers.ToList();
            foreach (MonoInstaller mono in list.OfType<MonoInstaller>().Where(m => m.transform.parent == null))
            {
                mono.transform.SetParent(gameObject.transform, false);
            }

            _instance.NormalInstallers = list.OfType<InstallerBase>();
            _instance.ScriptableObjectInstallers = list.OfType<ScriptableObjectInstaller>();
            _instance.Installers = list.OfType<MonoInstaller>();
            _instance._container = new DiContainer { DefaultParent = gameObject.transform };
            _instance._container.RootObjects = () => new[] { gameObject };
            _instance.RunContainer<ProjectKernel>(_instance._container, new[] { gameObject });
            return _instance;
        }

        private void OnDestroy()
        {
            if (_instance == this)
            {
                _instance = null;
            }
        }
    }
}
