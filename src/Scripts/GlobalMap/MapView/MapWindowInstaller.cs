/*
 * Registers the map window's services with Zenject. The manager classes become singletons bound to
 * their interfaces and themselves, and the map view and island generator become single instances
 * created from prefabs. UI windows are bound through factories, the database assets are bound as
 * instances, and the swim start and end signals are declared.
 */
using Acme.Gui;
using DefaultNamespace.Survival.StopTraining;
using Survival.GlobalMap.Data;
using Survival.GlobalMap.MapView.MapComplex;
using Survival.GlobalMap.MapView.MapGenerator;
using Survival.GlobalMap.MapView.MapWindowInterface;
using Survival.GlobalMap.MapView.MapWindowView;
using Survival.GlobalMap.MapView.PopWindows;
using UnityEngine;
using Zenject;

namespace Survival.GlobalMap.MapView
{
    public class MapWindowInstaller : MonoInstaller
    {
        [Header("Окна")]
        [SerializeField] private MapWindowView.MapWindowView _view;
        [SerializeField] private MapComplexView _interfaceView;
        [SerializeField] private MapPanelView _mapPanel;
        /// <summary>
        /// Taken from the map panel's GameObject at install time, not assigned in the inspector.
        /// </summary>
        private UIMapMover _ray;

        [SerializeField]private MapIslandGenerator _mapGenerator;
        [SerializeField]private AnchorSwimWindow _anchorSwimWindow;

        [Header("Базы данных")]
        [SerializeField] private AnchorsTrip _anchorsTrip;
        [SerializeField] private IslandsSystem _islandsSystem;
        [SerializeField] private AnchorRequired _anchorRequired;

        public override void InstallBindings()
        {
            Container.BindInterfacesAndSelfTo<MapWindowManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<MapComplexManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<MapPanelManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<MapPanelManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<GlobalMapManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<JourneyManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<RegionsManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<RadarManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<AnchorSwimManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<TripManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<PlayerPositionManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<AvailablePlacesManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<GlobalMapSignals>().AsSingle();
            // NonLazy makes the container create MapCloser when the container is built, even if
            // nothing injects it.
            Container.BindInterfacesAndSelfTo<MapCloser>().AsSingle().NonLazy();

            // FromComponentInNewPrefab instantiates the serialized prefab and binds the component
            // on the new copy, so the field itself stays the prefab.
            Container.BindInterfacesAndSelfTo<MapWindowView.MapWindowView>().FromComponentInNewPrefab(_view).AsSingle();
            Container.BindInterfacesAndSelfTo<MapIslandGenerator>().FromComponentInNewPrefab(_mapGenerator).AsSingle();

            BindControllWindow(_interfaceView);
            BindControllWindow(_mapPanel);

            // The mover must be a component on the map panel object; it goes through the same
            // controller factory binding.
            _ray = _mapPanel.GetComponent<UIMapMover>();
            BindControllWindow(_ray);

            BindInterfaceWindow(_anchorSwimWindow);

            Container.BindInstance(_anchorsTrip);
            Container.BindInstance(_islandsSystem);
            Container.BindInstance(_anchorRequired);

            InstallSignals();
        }

        void InstallSignals()
        {
            // Signals must be declared in this container before they can be fired or subscribed
            // to.
            Container.DeclareSignal<GlobalMapSignals.StartSwimSingal>();
            Container.DeclareSignal<GlobalMapSignals.EndSwimSignal>();
        }

        /// <summary>
        /// The raw prefab is bound only for injection into UiInterfaceFactory&lt;T&gt;, and every
        /// other request for T gets the single object that factory produces.
        /// </summary>
        private void BindInterfaceWindow<T>(T prefab) where T : Object
        {
            // Objects that are not MonoBehaviours are bound without changing any GameObject's
            // active state.
            if (prefab is MonoBehaviour)
            {
                var gameObject = (prefab as MonoBehaviour).gameObject;
                gameObject.SetActive(false);
            }

            Container.Bind<T>().FromMethod(x => prefab).WhenInjectedInto<UiInterfaceFactory<T>>();
            Container.Bind<T>().FromFactory<UiInterfaceFactory<T>>().AsSingle();
        }

        /// <summary>
        /// Same pattern as BindInterfaceWindow, but through UiControllerFactory&lt;T&gt;.
        /// </summary>
        private void BindControllWindow<T>(T prefab) where T : Object
        {
            if (prefab is MonoBehaviour)
            {
                var gameObject = (prefab as MonoBehaviour).gameObject;
                gameObject.SetActive(false);
            }

            Container.Bind<T>().FromMethod(x => prefab).WhenInjectedInto<UiControllerFactory<T>>();
            Container.Bind<T>().FromFactory<UiControllerFactory<T>>().AsSingle();
        }
    }
}
