// Stand-in for Zenject.SceneContext (Zenject 5): the context of one loaded scene. The start adds it to a GameObject,
// sets its installers and calls Run(); its container's parent is the project container, it injects every
// MonoBehaviour of the active scene, and its SceneKernel disposes the scene's objects when the scene unloads.
using System.Linq;
using UnityEngine;

namespace Zenject
{
    public class SceneContext : Context
    {
        private DiContainer _container;

        public override DiContainer Container => _container;

        public void Run()
        {
            if (_container != null)
            {
                throw new ZenjectException("SceneContext.Run was called twice on '" + name + "'");
            }

            _container = new DiContainer(ProjectContext.Instance.Container);
            _container.RootObjects = () => PlayerLoop.Roots.Where(go => go != null && !PlayerLoop.IsDontDestroyOnLoad(go)).ToList();
            RunContainer<SceneKernel>(_container, _container.RootObjects());
        }
    }
}
