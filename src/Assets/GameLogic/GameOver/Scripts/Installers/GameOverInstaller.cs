/*
 * Registers the services the game-over scene's windows depend on, then makes the statistics window
 * the entry point. InstallBindings adds three groups of bindings: shared shop, purchase and
 * navigation helpers, the declared signal types, and the game-over window managers. EnterTo then
 * wires StatisticsWindowManager in as the entry window. Most services are AsSingle, so the
 * container creates each one once, when it is first needed. The few marked NonLazy are built as
 * soon as the container finishes installing. Managers that have a nested Transitions type get that
 * type bound as a separate single next to them.
 */
using Acme.Gui;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using MainScreen;
using ModernShop.Other;
using Plugins.Extensions.Acme.Market.Controllers;
using DefaultNamespace;
using DefaultNamespace.ModernShop;
using DefaultNamespace.ModernShop.Mail;
using DefaultNamespace.ModernShop.Other;
using DefaultNamespace.ModernShop.ShopInCraft;
using DefaultNamespace.RatingRaft;
using Setting.Models;
using Spreadsheets.Stepables;
using Survival.GameOver;
using Survival.Models;
using Survival.Scales;
using Survival.Scales.Interfaces;
using Survival.ShowFreeCoins;
using Survival.Signals;
using Survival.Views.HintStatus;
using Survival.Views.Panels;
using Survival.Windows;
using Survival.Windows.Panels;
using Zenject;

namespace Installers
{
   public class GameOverInstaller : MonoInstaller
   {
      /// <summary>
      /// Each call only registers bindings, and Zenject resolves them after installing. The order
      /// of these calls therefore does not decide the order in which objects are constructed.
      /// </summary>
      public override void InstallBindings()
      {
         InstallHelpers();
         InstallSignals();
         InstallManagers();
         // The type argument chooses which manager CodePoint receives as its IWindowManager.
         // Changing it changes the entry window manager for this scene.
         EnterTo<StatisticsWindowManager>();
      }

      /// <summary>
      /// Lists the signal types usable in this scene. By default Zenject's signal bus rejects
      /// firing or subscribing to a type that was not declared, so any new signal must be added
      /// here.
      /// </summary>
      private void InstallSignals()
      {
         Container
            .Bind<SignalManager>()
            .AsSingle();
         
         Container.DeclareSignal<OnBack>();
         Container.DeclareSignal<OnBackFull>();
         Container.DeclareSignal<TestAdvSwitch>();
         Container.DeclareSignal<AddBufferedItem>();
         Container.DeclareSignal<AddPurchasedItems>();
         Container.DeclareSignal<AddItemGroup>();
         Container.DeclareSignal<Consume>();
         Container.DeclareSignal<Construct.Replace.Signals.ReplaceSignals.Reset>();
         Container.DeclareSignal<Construct.Replace.Signals.ReplaceSignals.Highlight>();
         Container.DeclareSignal<ShowFreeCoinsManager.Set>();
         Container.DeclareSignal<ShowFreeCoinsManager.Hide>();
         Container.DeclareSignal<BuildingsChange>();
         Container.DeclareSignal<ScreenStateChange>();
      }

      private void InstallHelpers()
      {
         // Nearly every binding here uses BindInterfacesAndSelfTo, so each service can be injected
         // by its concrete type or through any interface it implements.
         Container.BindInterfacesAndSelfTo<MarketProxy>().AsSingle();
         Container.BindInterfacesAndSelfTo<MarketProxy.Transitions>().AsSingle();
         // These two are not created by the container. They are looked up among components already
         // present in the scene hierarchy, so the scene must contain them.
         Container.Bind<UIHudController>().FromComponentInHierarchy().AsSingle();
         Container.Bind<UIHudInterface>().FromComponentInHierarchy().AsSingle();
         Container.BindInterfacesAndSelfTo<PurchaseDonePopupManager>().AsSingle();
         // NonLazy makes the container build this manager at startup even if nothing requests it.
         // RedMarkerForModernShopManager below is treated the same way.
         Container.BindInterfacesAndSelfTo<StepableManager>().AsSingle().NonLazy();
         Container.BindInterfacesAndSelfTo<SubscriptionManager>().AsSingle();
         Container.BindInterfacesAndSelfTo<BankManager>().AsSingle();
         Container.BindInterfacesAndSelfTo<PrefabsFactory>().AsSingle();
         Container.BindInterfacesAndSelfTo<NavigationStack>().AsSingle();
         Container.BindInterfacesAndSelfTo<WindowsController>().AsSingle();
         Container.BindInterfacesAndSelfTo<RegularIAPsManager>().AsSingle();
         Container.BindInterfacesAndSelfTo<RegularIAPsManager.Transitions>().AsSingle();
         Container.BindInterfacesAndSelfTo<ModernShopManager>().AsSingle();
         Container.BindInterfacesAndSelfTo<ModernShopManager.Transitions>().AsSingle();
         // This one is bound by its own type only, so it cannot be reached through any interface
         // it may implement.
         Container.Bind<BlockingTimers>().AsSingle();
         Container.BindInterfacesAndSelfTo<PurchasePopupManager>().AsSingle();
         Container.BindInterfacesAndSelfTo<RedMarkerForModernShopManager>().AsSingle().NonLazy();
         Container.BindInterfacesAndSelfTo<SuperboxManager>().AsSingle();
         Container.BindInterfacesAndSelfTo<SuperboxManager.Transitions>().AsSingle();
         Container.BindInterfacesAndSelfTo<SuperboxReceivePrizeManager>().AsSingle();
         Container.BindInterfacesAndSelfTo<SuperboxReceivePrizeManager.Transitions>().AsSingle();
         Container.BindInterfacesAndSelfTo<ShopInCraftManager>().AsSingle();
         Container.BindInterfacesAndSelfTo<BackpackExtender>().AsSingle();
         Container.BindInterfacesAndSelfTo<MailManager>().AsSingle();
         Container.BindInterfacesAndSelfTo<AdvertiseShow>().AsSingle();
         Container.BindInterfacesAndSelfTo<AdvertiseShow.Transitions>().AsSingle();
         Container.BindInterfacesAndSelfTo<AlertAttentionPopupManager>().AsSingle();
         Container.BindInterfacesAndSelfTo<RatingRaftManager>().AsSingle();
      }

      private void InstallManagers()
      {
         // In this scene, any consumer asking for ICharacteristicManager receives a single shared
         // CharacteristicsManagerMock.
         Container.Bind<ICharacteristicManager>().To<CharacteristicsManagerMock>().AsSingle();
         Container.BindInterfacesAndSelfTo<RespawnWindowManager>().AsSingle();
         Container.BindInterfacesAndSelfTo<RespawnWindowManager.Transitions>().AsSingle();
         Container.BindInterfacesAndSelfTo<StatisticsWindowManager>().AsSingle();
         Container.BindInterfacesAndSelfTo<StatisticsWindowManager.Transitions>().AsSingle();
         Container.BindInterfacesAndSelfTo<HealthManager>().AsSingle();
         Container.BindInterfacesAndSelfTo<HealthManager.Transitions>().AsSingle();
         Container.BindInterfacesAndSelfTo<PlayerStatus>().AsSingle();
         Container.BindInterfacesAndSelfTo<YesNoPopupManager>().AsSingle();
         Container.BindInterfacesAndSelfTo<ShowFreeCoinsManager>().AsSingle();
         Container.BindInterfacesAndSelfTo<ShowFreeCoinsManager.Transitions>().AsSingle();
         Container.BindInterfacesAndSelfTo<HintStatusManager>().AsSingle();
         Container.BindInterfacesAndSelfTo<NoAdvManager>().AsSingle();
         Container.BindInterfacesAndSelfTo<PremiumForShopManager>().AsSingle();
      }

      /// <summary>
      /// Makes T the entry window manager. The IWindowManager binding applies only when injecting
      /// into CodePoint&lt;T&gt;, so other classes asking for IWindowManager do not get T through
      /// it. Because CodePoint&lt;T&gt; is NonLazy, it is created and handed T once the container
      /// is built.
      /// </summary>
      private void EnterTo<T>() where T : IWindowManager
      {
         Container.Bind<IWindowManager>().To<T>().WhenInjectedInto<CodePoint<T>>();
         Container.BindInterfacesAndSelfTo<CodePoint<T>>().AsSingle().NonLazy();
      }
   }
}
