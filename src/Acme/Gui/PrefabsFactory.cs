using Acme.Gui.Interfaces;
using UnityEngine;
using Zenject;

namespace Acme.Gui
{
    // Makes a view from its prefab under a canvas and injects it.
    public class PrefabsFactory
    {
        private readonly DiContainer _container;

        public PrefabsFactory(DiContainer container)
        {
            _container = container;
        }

        public T Create<T>(T prefab, Transform parent) where T : Object
        {
            var component = prefab as Component;
            if (component == null)
            {
                var copy = Object.Instantiate(prefab);
                _container.Inject(copy);
                return copy;
            }

            if (component is IWindowPrefab || component is IPanel)
            {
                // Views wait hidden until their manager shows or attaches them, as BindInterfaceWindow leaves them.
                component.gameObject.SetActive(false);
            }

            var instance = _container.InstantiatePrefab(component.gameObject, parent);
            return (T)(object)instance.GetComponent(prefab.GetType());
        }
    }
}
