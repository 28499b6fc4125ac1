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

            var instance = _container.InstantiatePrefab(component.gameObject, parent);
            return (T)(object)instance.GetComponent(prefab.GetType());
        }
    }
}
