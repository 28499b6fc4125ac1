using UnityEngine;
using Zenject;

namespace Acme.Gui
{
    // Makes the HUD view T from the prefab that the installer binds for it, under the HUD canvas.
    public class UiControllerFactory<T> : IFactory<T> where T : Object
    {
        private readonly T _prefab;
        private readonly PrefabsFactory _factory;
        private readonly UIHudController _canvas;

        public UiControllerFactory(T prefab, PrefabsFactory factory, UIHudController canvas)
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
