/*
 * Registers the interaction-object feature in the Zenject container: its two signals, the two item
 * windows, the managers behind them and the scene's InteractionObjectsModel instance. The base
 * installer calls the override hooks. The nested signal types defined here are the ones
 * InteractionObjectComponent fires and listens to.
 */
using DefaultNamespace.InteractionObjects.Windows.WindowNoHaveItem;
using InteractionObjects.Model;
using InteractionObjects.Windows.InteractionWithItems;
using Installers;
using Survival;
using Survival.Controllers;
using UnityEngine;
using Zenject;

namespace InteractionObjects
{
    public class InteractionObjectsInstaller : BaseMonoInstaller
    {
        [SerializeField] private InteractionObjectsModel _intObjectsModel;
        [Header("Windows")]
        [SerializeField] private UIInteractionWithItem _uiInteractionWithItems;
        [SerializeField] private NoHaveItemView _noHaveItemView;
        
        protected override void InstallSignals()
        {
            Container.DeclareSignal<InteractionSignal>();
            Container.DeclareSignal<InteractionEnable>();
        }

        protected override void InstallWindows()
        {
            BindInterfaceWindow(_uiInteractionWithItems);
            BindInterfaceWindow(_noHaveItemView);
        }

        protected override void InstallManagers()
        {
            // Both managers are bound to IBackpack as separate singletons, so a consumer that
            // injects a list of IBackpack receives both.
            Container.Bind<IBackpack>().To<Windows.Managers.SomebodyGiveYouItemManager>().AsSingle();
            
            Container.Bind<IBackpack>().To<Windows.Managers.UnknownContainerManager>().AsSingle();
            
            // NonLazy creates InteractionManager when the container is built rather than on first
            // request.
            Container.BindInterfacesAndSelfTo<InteractionManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<InteractionManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<InteractionWithItemsManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<InteractionWithItemsManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<NoHaveItemManager>().AsSingle();
        }

        protected override void InstallOthers()
        {
            Container.BindInstance(_intObjectsModel);
        }

        /// <summary>
        /// Carries the sending component and the action it reports.
        /// </summary>
        public class InteractionSignal : Signal<InteractionObjectComponent, InteractionAction, InteractionSignal> { }
        /// <summary>
        /// Carries the Uid of the component to activate.
        /// </summary>
        public class InteractionEnable : Signal<string, InteractionEnable> { }
    }
}
