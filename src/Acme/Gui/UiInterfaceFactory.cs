using UnityEngine;
using Zenject;

namespace Acme.Gui
{
    // Makes the window view T from the prefab that the installer binds for it, under the window canvas.
    public class UiInterfaceFactory<T> : IFactory<T> where T : Object
    {
        private readonly T _prefab;
        private readonly PrefabsFactory _factory;
        private readonly UIHudInterface _canvas;

        public UiInterfaceFactory(T prefab, PrefabsFactory factory, UIHudInterface canvas)
        {
            _prefab = prefab;
            _factory = factory;
            _canvas = canvas;
        }

        public T Create()
        {
            return _factory.Create(_prefab, _canvas != null ? _canvas.transform : null);
        }
    }
}
