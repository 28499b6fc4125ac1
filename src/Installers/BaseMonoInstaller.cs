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
            if (prefab is MonoBehaviour)
            {
                (prefab as MonoBehaviour).gameObject.SetActive(false);
            }

            Container.Bind<T>().FromMethod(x => prefab).WhenInjectedInto<UiInterfaceFactory<T>>();
            Container.Bind<T>().FromFactory<UiInterfaceFactory<T>>().AsSingle();
        }

        protected void BindControllWindow<T>(T prefab)
            where T : Object
        {
            if (prefab is MonoBehaviour)
            {
                (prefab as MonoBehaviour).gameObject.SetActive(false);
            }

            Container.Bind<T>().FromMethod(x => prefab).WhenInjectedInto<UiControllerFactory<T>>();
            Container.Bind<T>().FromFactory<UiControllerFactory<T>>().AsSingle();
        }
    }
}
