/*
 * Binds the services that live for the whole run of the app as singletons on the project context,
 * and creates GameObject children for the components among them. It declares the signals that
 * scene objects fire and listen to, including the pickup and destroy signals of
 * DropContainerManager and the pause signal of StaticENSManager. Scene containers inherit these
 * bindings from the project context.
 */
using Acme.AbTest;
using Acme.Analytics;
using Acme.Cloud.DataService;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Acme.Localization.Signals;
using Acme.Market;
using Acme.Utils;
using Adrvertise;
using Advertising;
using LoadLevelManager;
using LoadLevelManager.Signals;
using Other;
using Push.Local;
using Survival.Controllers;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace Installers
{
    // The project context's installer: what every scene shares, and the signals that no scene declares.
    public class ProjectInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.BindInterfacesAndSelfTo<FileDataService>().AsSingle();
            // Declared before LocalizationManager is bound, next to the manager that uses it.
            Container.DeclareSignal<LocalizationSignal.OnLanguageChanged>();
            Container.BindInterfacesAndSelfTo<LocalizationManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<AnalyticsManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<AbTestManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<PlayerManager>().AsSingle();
            Container.DeclareSignal<UnloadLevel>();
            Container.BindInterfacesAndSelfTo<LevelManager>().AsSingle();
            // These two are components, so they get their own child objects instead of being
            // constructed like plain classes.
            Container.BindInstance(AddChild<Loading>()).AsSingle();
            Container.BindInstance(AddChild<GameTimer>()).AsSingle();
            Container.BindInterfacesAndSelfTo<MarketController>().AsSingle();
            Container.BindInterfacesAndSelfTo<AnalyticsRaft>().AsSingle();
            Container.BindInterfacesAndSelfTo<AdvertiseManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<PushManager>().AsSingle();
            // Built by hand because PushManager's Controller must be cast to LocalPushController.
            // The lambda runs when LocalPushManager is first resolved, and this fails if the
            // controller is some other kind.
            Container.Bind<LocalPushManager>().FromMethod(c => new LocalPushManager(c.Container.Resolve<LocalPushManager.Settings>(),
                (LocalPushController)c.Container.Resolve<PushManager>().Controller, c.Container.Resolve<LocalizationManager>())).AsSingle();

            // Declared at project level so every scene's objects can fire or listen to them
            // without declaring them again.
            Container.DeclareSignal<Pause>();
            Container.DeclareSignal<PauseSettings>();
            Container.DeclareSignal<SharkAttacked>();
            Container.DeclareSignal<EndGameTimer>();
            Container.DeclareSignal<OnGetPremium>();
            Container.DeclareSignal<OnPickupDropContainer>();
            Container.DeclareSignal<ConstructionCreate>();
            Container.DeclareSignal<ConstructionDestroy>();
            Container.DeclareSignal<RemoveDropContainer>();
            Container.DeclareSignal<DestroyDropContainer>();
            Container.DeclareSignal<RateUs.Signals.Show>();
        }

        /// <summary>
        /// Creates a child object named after the type under this installer's object, so the
        /// component lives as long as the project context and is not lost when a scene unloads.
        /// </summary>
        private T AddChild<T>()
            where T : Component
        {
            var child = new GameObject(typeof(T).Name);
            child.transform.SetParent(transform);
            return child.AddComponent<T>();
        }
    }
}
