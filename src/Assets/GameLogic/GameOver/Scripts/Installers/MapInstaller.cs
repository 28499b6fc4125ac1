/*
 * Registers the bindings for the map scene's container and makes MainScreenWindowManager2 the
 * entry window through EnterTo. It covers the main screen and premium windows with their managers,
 * a smaller set of signals, and the shop, purchase and timing services. Window prefabs assigned in
 * the inspector go through BindInterfaceWindow. That method deactivates each prefab and routes it
 * into UiInterfaceFactory, so the rest of the scene receives the factory's product rather than the
 * raw prefab. Services are mostly AsSingle. GameSettings, RedMarkerForModernShopManager,
 * StepableManager and WorldTimeManager are NonLazy and are built right after installing.
 */
using Survival.Windows.Panels;
using ModernShop.Other;
using Acme.Gui;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using MainScreen;
using Plugins.Extensions.Acme.Market.Controllers;
using DefaultNamespace;
using DefaultNamespace.ModernShop;
using DefaultNamespace.ModernShop.Other;
using DefaultNamespace.ModernShop.ShopInCraft;
using DefaultNamespace.ModernShop.Mail;
using Setting.Models;
using Spreadsheets.Stepables;
using Survival.Map;
using Survival.Signals;
using Survival.Views.HintStatus;
using Survival.Windows;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace Installers
{
	public class MapInstaller : MonoInstaller
	{
		/// <summary>
		/// Window prefabs set in the inspector and handed to BindInterfaceWindow in
		/// InstallMainScreen.
		/// </summary>
		[SerializeField] private MainScreenWindow2      _mainScreenWindow;
		[SerializeField] private PremiumWindow          _premiumWindow;
		[SerializeField] private SidePanel              _sidePanel;

		public override void InstallBindings()
		{
			InstallMainScreen();
			InstallSignals();
			InstallHelpers();
			EnterTo<MainScreenWindowManager2>();
		}

		private void InstallMainScreen()
		{
			Container.BindInterfacesAndSelfTo<MainScreenWindowManager2>().AsSingle();
			Container.BindInterfacesAndSelfTo<MainScreenWindowManager2.Transitions>().AsSingle();
			BindInterfaceWindow(_mainScreenWindow);
			// MyVideoPlayer is found among existing scene components, not created by the
			// container, so the map scene must contain one.
			Container.Bind<Other.MyVideoPlayer>().FromComponentInHierarchy().AsSingle();
			Container.BindInterfacesAndSelfTo<SidePanelManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<PrivacyUpdateManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<PrivacyUpdateManager.Transitions>().AsSingle();
			BindInterfaceWindow(_premiumWindow);
			Container.BindInterfacesAndSelfTo<PremiumManager>().AsSingle();

			// In this scene MarketProxy and its Transitions are bound together with the main
			// screen. GameOverInstaller binds them among its helpers instead.
			Container.BindInterfacesAndSelfTo<MarketProxy>().AsSingle();
			Container.BindInterfacesAndSelfTo<MarketProxy.Transitions>().AsSingle();
		}

		/// <summary>
		/// Declares fewer signals than the game-over scene. Any signal type fired or subscribed to
		/// on the map has to appear in this list.
		/// </summary>
		private void InstallSignals()
		{
			Container.Bind<SignalManager>().AsSingle();
			Container.DeclareSignal<OnBack>();
			Container.DeclareSignal<OnBackFull>();
			Container.DeclareSignal<TestAdvSwitch>();
			Container.DeclareSignal<Survival.ShowFreeCoins.ShowFreeCoinsManager.Set>();
			Container.DeclareSignal<Survival.ShowFreeCoins.ShowFreeCoinsManager.Hide>();
		}

		private void InstallHelpers()
		{
			Container.Bind<UIHudInterface>().FromComponentInHierarchy().AsSingle();
			// NonLazy builds GameSettings as soon as the container is ready instead of waiting for
			// its first injection.
			Container.BindInterfacesAndSelfTo<GameSettings>().AsSingle().NonLazy();
			Container.BindInterfacesAndSelfTo<PrefabsFactory>().AsSingle();
			Container.BindInterfacesAndSelfTo<SubscriptionManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<NavigationStack>().AsSingle();
			Container.BindInterfacesAndSelfTo<WindowsController>().AsSingle();
			Container.BindInterfacesAndSelfTo<BankManager>().AsSingle();
			
			Container.BindInterfacesAndSelfTo<RegularIAPsManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<RegularIAPsManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<ModernShopManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<ModernShopManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<PurchasePopupManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<RedMarkerForModernShopManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SuperboxManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<SuperboxManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<SuperboxReceivePrizeManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<SuperboxReceivePrizeManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<HintStatusManager>().AsSingle();
            Container.Bind<UIHudController>().FromComponentInHierarchy().AsSingle();
            Container.BindInterfacesAndSelfTo<ShopInCraftManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<BackpackExtender>().AsSingle();
            Container.BindInterfacesAndSelfTo<MailManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<StepableManager>().AsSingle().NonLazy();
            // Like StepableManager above, WorldTimeManager is NonLazy, so both exist from startup
            // even if nothing injects them.
            Container.BindInterfacesAndSelfTo<Other.WorldTimeManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ExitFromGameManagerForMap>().AsSingle();
            Container.BindInterfacesAndSelfTo<AdvertiseShow>().AsSingle();
            Container.BindInterfacesAndSelfTo<AdvertiseShow.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<AlertAttentionPopupManager>().AsSingle();
            Container.Bind<BlockingTimers>().AsSingle();
            // Consumers of ICharacteristicManager on the map get CharacteristicsManagerMock, the
            // same type the game-over scene binds.
            Container.Bind<Survival.Scales.Interfaces.ICharacteristicManager>().To<Survival.Scales.CharacteristicsManagerMock>().AsSingle();
		}

		/// <summary>
		/// Same entry wiring as in GameOverInstaller. Only
		/// CodePoint&lt;MainScreenWindowManager2&gt; sees this IWindowManager binding, and
		/// CodePoint is created at startup.
		/// </summary>
		private void EnterTo<T>() where T : IWindowManager
		{
			Container.Bind<IWindowManager>().To<T>().WhenInjectedInto<CodePoint<T>>();
			Container.BindInterfacesAndSelfTo<CodePoint<T>>().AsSingle().NonLazy();
		}

		/// <summary>
		/// Turns a window prefab into an injectable single. The first binding hands the raw prefab
		/// only to UiInterfaceFactory&lt;T&gt;. The second makes every other request for T go
		/// through that factory, and AsSingle means it happens once. Without the WhenInjectedInto
		/// condition, both bindings would match the factory's own request for T.
		/// </summary>
		protected void BindInterfaceWindow<T>(T prefab)
			where T : Object
		{
			// Only MonoBehaviour-derived objects have a GameObject to switch off, so other
			// UnityEngine.Object types skip this step. Any Unity copy of an inactive object also
			// starts inactive.
			if (prefab is MonoBehaviour)
			{
				(prefab as MonoBehaviour).gameObject.SetActive(false);
			}
			
			Container.Bind<T>().FromMethod(x => prefab).WhenInjectedInto<UiInterfaceFactory<T>>();
			Container.Bind<T>().FromFactory<UiInterfaceFactory<T>>().AsSingle();
		}
		
		#region Help menu
		/// <summary>
		/// Adds a Clear item to this component's context menu in the Unity editor. It deletes every
		/// PlayerPrefs key, and Save writes the emptied store to disk at once.
		/// </summary>
		[ContextMenu("Clear")]
		private void ClearPrefs()
		{
			PlayerPrefs.DeleteAll();
			PlayerPrefs.Save();
		}
		#endregion
	}
}
