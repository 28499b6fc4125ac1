/*
 * Sets up Zenject bindings for photo mode. The two window managers and their transitions become
 * singletons, and CameraManager and FileTexture are taken from components already in the scene
 * hierarchy. Each window view comes from a factory fed by its serialized prefab. The prefab is
 * bound only for injection into that factory, and the factory's single product is bound for
 * everyone else, so consumers receive the built window rather than the prefab.
 */
using Acme.Gui;
using UnityEngine;
using Survival.PhotoMode.View;
using Survival.PhotoMode.Camera;
using Survival.PhotoMode.Helper;
using Zenject;


namespace Survival.PhotoMode.Installers
{
    public class PhotoModeInstaller : MonoInstaller
    {
        [SerializeField] private UIPhotoModeView _modeView;
        [SerializeField] private TwoButtonView _twoButtonView;
        
        public override void InstallBindings()
        {
            // Registers the manager under its concrete type and every interface it implements.
            Container.BindInterfacesAndSelfTo<PhotoModeManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<PhotoModeManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<TwoButtonManager>().AsSingle();
            
            Container.Bind<CameraManager>().FromComponentInHierarchy().AsSingle();
            Container.Bind<FileTexture>().FromComponentInHierarchy().AsSingle();

            BindInterfaceWindow(_modeView);
            BindInterfaceWindow(_twoButtonView);
        }

        private void BindInterfaceWindow<T>(T prefab) where T : Object
        {
            // The prefab's GameObject is deactivated at install time, before any factory resolves
            // it.
            if (prefab is MonoBehaviour)
            {
                (prefab as MonoBehaviour).gameObject.SetActive(false);
            }
            
            // Limiting this binding to the factory keeps the two bindings of T apart: the factory
            // gets the raw prefab, and all other requests get the next binding.
            Container.Bind<T>()
                .FromMethod(x => prefab)
                .WhenInjectedInto<UiInterfaceFactory<T>>();
            
            Container.Bind<T>()
                .FromFactory<UiInterfaceFactory<T>>()
                .AsSingle();
        }

        /// <summary>
        /// Same pattern as BindInterfaceWindow, routed through UiControllerFactory&lt;T&gt;.
        /// </summary>
        private void BindControllWindow<T>(T prefab) where T : Object
        {
            if (prefab is MonoBehaviour)
            {
                (prefab as MonoBehaviour).gameObject.SetActive(false);
            }
            
            Container.Bind<T>()
                .FromMethod(x => prefab)
                .WhenInjectedInto<UiControllerFactory<T>>();
            
            Container.Bind<T>()
                .FromFactory<UiControllerFactory<T>>()
                .AsSingle();
        }
    }
}
