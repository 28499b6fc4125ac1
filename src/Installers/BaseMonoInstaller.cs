/*
 * Base for scene installers: InstallBindings calls four empty hooks in a fixed order (signals,
 * windows, managers, others), which subclasses override. BindWindow sets up window prefabs;
 * BaseViewInstaller uses it as well.
 */
using Acme.Gui;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace Installers
{
    public abstract class BaseMonoInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            // The hook order is fixed here, so a subclass only overrides the hooks it needs.
            InstallSignals();
            InstallWindows();
            InstallManagers();
            InstallOthers();
        }

        protected virtual void InstallSignals()
        {
        }

        protected virtual void InstallWindows()
        {
        }

        protected virtual void InstallManagers()
        {
        }

        protected virtual void InstallOthers()
        {
        }

        protected void BindInterfaceWindow<T>(T prefab)
            where T : Object
        {
            BindWindow<T, UiInterfaceFactory<T>>(Container, prefab);
        }

        protected void BindControllWindow<T>(T prefab)
            where T : Object
        {
            BindWindow<T, UiControllerFactory<T>>(Container, prefab);
        }

        // The window's prefab, switched off, goes to its factory, which makes the one window from it.
        internal static void BindWindow<T, TFactory>(DiContainer container, T prefab)
            where T : Object
            where TFactory : IFactory<T>
        {
            // Deactivating the prefab makes copies instantiated from it start inactive.
            if (prefab is MonoBehaviour)
            {
                (prefab as MonoBehaviour).gameObject.SetActive(false);
            }

            // The raw prefab is visible only to the factory, so any other class that injects T
            // gets the window the factory makes.
            container.Bind<T>().FromMethod(x => prefab).WhenInjectedInto<TFactory>();
            // AsSingle: the factory runs once, and every class that injects T shares that one
            // window.
            container.Bind<T>().FromFactory<TFactory>().AsSingle();
        }
    }
}
