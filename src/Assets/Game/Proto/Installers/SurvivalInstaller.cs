/*
 * Registers the survival scene's signals, services, window managers and inventory storages with
 * the Zenject container when the scene context runs InstallBindings. InstallBindings calls the
 * grouped install methods in a fixed sequence, and most entries bind a class as one scene-wide
 * instance under its own type and each interface it implements, so every consumer in the scene
 * shares that instance. Zenject builds bound objects after installation ends, on first request, or
 * at container start for NonLazy bindings. A few values are taken while installing instead: the
 * resolved PlayerManager, the new UnityHelper object, Camera.main and the two serialized fields.
 * The inventory is built by ContainersFactory inside lambdas keyed by string ids, and IActivity
 * and IBackpack each collect several implementations.
 */
using System;
using Acme.Gui;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Construct.Controllers;
using Construct.Model;
using Construct.Replace;
using Containers;
using Containers.Controllers;
using Containers.Models;
using DamageSystem;
using DamageSystem.HelthBar;
using DefaultNamespace;
using DefaultNamespace.ModernShop;
using DefaultNamespace.ModernShop.Mail;
using DefaultNamespace.ModernShop.Other;
using DefaultNamespace.ModernShop.ShopInCraft;
using DefaultNamespace.NewYear;
using DefaultNamespace.NewYear.InfoPop;
using DefaultNamespace.NewYear.Popup;
using DefaultNamespace.RatingRaft;
using DefaultNamespace.Survival.Days;
using DefaultNamespace.Survival.GameOver;
using DefaultNamespace.Survival.StopTraining;
using DefaultNamespace.TimeOffers;
using DropContainers;
using EnemyNotificationSystem.Static;
using InteractionObjects.LongUnlock;
using MainScreen;
using Markers;
using Markers.Signals;
using Other;
using Plugins.Extensions.Acme.Market.Controllers;
using Quests;
using Quests.Signals;
using Save;
using Setting.Models;
using Spreadsheets.Stepables;
using Survival;
using Survival.Activities;
using Survival.Ai;
using Survival.Ai.Enemy;
using Survival.Ai.Raft;
using Survival.Ai.Vehicles;
using Survival.Controllers;
using Survival.Controllers.Processes.Windows.BuyMore;
using Survival.Controllers.Processes.Windows.NeedMore;
using Survival.Controllers.Windows.NeedMore;
using Survival.Drawers;
using Survival.Helpers;
using Survival.Interfaces;
using Survival.Islands;
using Survival.Islands.ResOnIsland;
using Survival.Islands.View.Windows.Managers;
using Survival.MapEvents;
using Survival.Models;
using Survival.Player3d;
using Survival.Scales;
using Survival.Scales.Interfaces;
using Survival.Signals;
using Survival.SpecialOfferModul;
using Survival.Views;
using Survival.Views.HintStatus;
using Survival.Views.Panels;
using Survival.Widgets;
using Survival.Windows;
using Survival.Windows.Panels;
using Things;
using Tutorial;
using UnityEngine;
using Zenject;

namespace Installers
{
	/// <summary>
	/// MonoInstaller placed on a scene or game object context; its serialized fields are set in the
	/// inspector and read once, during InstallBindings.
	/// </summary>
	public class SurvivalInstaller : MonoInstaller
	{
		/// <summary>
		/// Quest id set in the inspector; it reaches TutorialManager through its Settings argument
		/// and UITutorialView through a string binding limited to that view, so both see the same
		/// value.
		/// </summary>
		[SerializeField] string _startQuest;
		/// <summary>
		/// Inspector-assigned events asset, bound as a plain instance in InstallUx so any class in
		/// the scene can inject LocationEventsSetting.
		/// </summary>
		[SerializeField] private LocationEventsSetting _events;
		
		/// <summary>
		/// Entry point Zenject calls once for this context. The sequence below does not decide
		/// which binding a consumer receives, because resolution happens after all bindings exist;
		/// it does decide when the install-time reads inside these methods run.
		/// </summary>
		public override void InstallBindings()
		{
			this.InstallSignals();
			this.InstallHelpers();
			this.InstallPlayer();
			this.InstallInventory();
			this.InstallEffects();
			this.InstallGui();
			this.InstallEnemy();
			this.InstallIslands();
			// Runs after InstallGui, which binds HudPanelManager itself; EnterTo wires that type
			// as the window manager for its CodePoint.
			this.EnterTo<HudPanelManager>();
		}

		private void InstallEffects()
		{
			// Declared here beside the characteristic classes rather than in InstallSignals; a
			// signal type only needs to be declared once in the container before it is used.
			this.Container
				.DeclareSignal<CharacteristicChanged>();
			this.Container
				.BindInterfacesAndSelfTo<CharacteristicSaveLoad>()
				.AsSingle();	

			// Bound only under the interface, so a request for the concrete CharacteristicsManager
			// type is not served by this binding.
			this.Container
				.Bind<ICharacteristicManager>()
				.To<CharacteristicsManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<CharacteristicFabric>()
				.AsSingle();
			this.Container
				.BindInterfacesAndSelfTo<EffectsManager>()
				.AsSingle();

			this.Container
				.BindInterfacesAndSelfTo<EffectFabric>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<EffectViewManager>()
				.AsSingle();	
			
			// NonLazy creates StatusManager when the container starts, even if nothing injects it.
			this.Container
				.BindInterfacesAndSelfTo<StatusManager>()
				.AsSingle()
				.NonLazy();
			
			
			// Binds every interface of PlayerStuckChecker but not the class itself, and creates it
			// at start, so it runs without any consumer asking for it.
			this.Container
				.BindInterfacesTo<PlayerStuckChecker>()
				.AsSingle()
				.NonLazy();
		}

		/// <summary>
		/// Generic helper that makes a CodePoint for the window manager type T. The IWindowManager
		/// contract is bound to T only for injections into CodePoint&lt;T&gt;, so other classes
		/// asking for IWindowManager get nothing from this binding.
		/// </summary>
		private void EnterTo<T>() where T : IWindowManager
		{
			this.Container
				.Bind<IWindowManager>()
				.To<T>()
				.WhenInjectedInto<CodePoint<T>>();

			// CodePoint<T> is created at container start; its IWindowManager dependency is built
			// from T through the conditional binding above.
			this.Container
				.BindInterfacesAndSelfTo<CodePoint<T>>()
				.AsSingle()
				.NonLazy();
		}
		/// <summary>
		/// Declares the enemy, vehicle and pickup signals, then binds the enemy and vehicle
		/// services.
		/// </summary>
		private void InstallEnemy()
		{
			this.Container
				.DeclareSignal<EnemyActionDone>();
			this.Container
				.DeclareSignal<EnemyCreate>();
			this.Container
				.DeclareSignal<EnemyDestroy>();
			this.Container
				.DeclareSignal<VehicleArrivedToPoint>();
			this.Container
				.DeclareSignal<VehicleDestroy>();
			this.Container
				.DeclareSignal<VehiclePause>();
			this.Container
				.DeclareSignal<VehicleManagement>();
			this.Container
				.DeclareSignal<GetPickable>();
			this.Container
				.DeclareSignal<DoPickup>();
			this.Container
				.DeclareSignal<PutInPlayer>();
			this.Container
				.DeclareSignal<PutInBelt>();
			
			// EnemyFabric and StaticENSManager are lazy and appear only when something injects
			// them, while the two spawning managers below are NonLazy and start with the scene.
			this.Container
				.BindInterfacesAndSelfTo<EnemyFabric>()
				.AsSingle();
			this.Container
				.BindInterfacesAndSelfTo<StaticENSManager>()
			    .AsSingle();
			this.Container
			    .BindInterfacesAndSelfTo<EnemySpawingManager>()
				.AsSingle()
			    .NonLazy();
			this.Container
				.BindInterfacesAndSelfTo<VehiclesSpawingManager>()
				.AsSingle()
				.NonLazy();
		}

		/// <summary>
		/// Binds the island classes; IslandsViewManager is the only NonLazy one here, so the rest
		/// stay unbuilt until first injected.
		/// </summary>
		private void InstallIslands()
		{
			this.Container
				.BindInterfacesAndSelfTo<IslandsViewManager>()
				.AsSingle()
				.NonLazy();
			this.Container
				.BindInterfacesAndSelfTo<IslandsGenerator>()
				.AsSingle();
			this.Container
				.BindInterfacesAndSelfTo<IslandsFabric>()
				.AsSingle();
			this.Container
				.BindInterfacesAndSelfTo<IslandCheckConditions>()
				.AsSingle();
			this.Container
				.BindInterfacesAndSelfTo<NoBoatWindowManager>()
				.AsSingle();
			// Each nested Transitions class is bound as its own singleton next to its owning
			// manager; the same pattern repeats throughout the UI installs.
			this.Container
				.BindInterfacesAndSelfTo<NoBoatWindowManager.Transitions>()
				.AsSingle();
			this.Container
				.BindInterfacesAndSelfTo<RequestManager>()
				.AsSingle();
			this.Container
				.BindInterfacesAndSelfTo<SwimToIslandWindowManager>()
				.AsSingle();
			this.Container
				.BindInterfacesAndSelfTo<MarkerInstaller>()
				.AsSingle();
			this.Container
				.BindInterfacesAndSelfTo<SpawingObjectsManagerForIsland>()
				.AsSingle();
			this.Container
				.BindInterfacesAndSelfTo<SpawningResOnIslandManager>()
				.AsSingle();
			this.Container
				.BindInterfacesAndSelfTo<BackToRaftPopupManager>()
				.AsSingle();
			this.Container
				.BindInterfacesAndSelfTo<EnemySpawingManagerForIsland>()
				.AsSingle();
			this.Container
				.BindInterfacesAndSelfTo<NeedWaterFoodWindowManager>()
				.AsSingle();
			
			// Declares the signal type nested in SpawningResOnIslandManager, so it can be
			// referenced by that qualified name.
			this.Container.DeclareSignal<SpawningResOnIslandManager.PickaxeHit>();
		}

		/// <summary>
		/// Declares the signal types shared across the scene and binds SignalManager. Declaring a
		/// type here lets any class in this container fire it or subscribe to it.
		/// </summary>
		private void InstallSignals()
		{
			// Bound only as its concrete type and as a single instance, with no interface
			// bindings.
			this.Container
				.Bind<SignalManager>()
				.AsSingle();
			
			this.Container
			    .DeclareSignal<OnBack>();
			this.Container
				.DeclareSignal<OnBackFull>();
			
			this.Container
				.DeclareSignal<OnInterfaceInitialized>();
			this.Container
				.DeclareSignal<AddMessage>();
			
			this.Container
				.DeclareSignal<Die>();
			this.Container
				.DeclareSignal<Damage>();
			this.Container
				.DeclareSignal<EffectDamage>();
			this.Container
				.DeclareSignal<DamageOnZombieRaft>();
			this.Container
				.DeclareSignal<DamageWithPosition>();
			this.Container
				.DeclareSignal<AddItem>();
			this.Container
				.DeclareSignal<AddItemInsensibly>();
			this.Container
				.DeclareSignal<AddItemAndEvent>();
			this.Container
				.DeclareSignal<RemoveItem>();
			this.Container
				.DeclareSignal<AddItemGroup>();
			this.Container
				.DeclareSignal<AddBufferedItem>();
			this.Container
				.DeclareSignal<AddPurchasedItems>();
			// The namespace is spelled out because Survival.Activities, also imported above, has
			// its own Consume type, which InstallInventory binds as IActivityOld.
			this.Container
				.DeclareSignal<Survival.Signals.Consume>();
			this.Container
				.DeclareSignal<HideBeltBar>();
			this.Container
				.DeclareSignal<ItemCrafted>();
			this.Container
				.DeclareSignal<ResourceCollected>();
			this.Container
				.DeclareSignal<Swimming>();
			this.Container
				.DeclareSignal<OpenStation>();
			this.Container
				.DeclareSignal<OpenDropContainer>();
			this.Container
				.DeclareSignal<AddExpirience>();
			this.Container
				.DeclareSignal<RecipeSelect>();
			this.Container
				.DeclareSignal<RecipeStudyInProgress>();
			this.Container.DeclareSignal<CraftBuilding>();
			this.Container
				.DeclareSignal<StationRecipeSelect>();
			this.Container
				.DeclareSignal<StationRecipeReset>();
			this.Container
				.DeclareSignal<ScreenStateChange>();
			this.Container
				.DeclareSignal<BackpackClose>();
			this.Container
				.DeclareSignal<ResetBuilding>();
			this.Container
				.DeclareSignal<EventMessage>();
			this.Container
				.DeclareSignal<InventoryNext>();
			this.Container
				.DeclareSignal<LockInput>();
			this.Container
				.DeclareSignal<QuestAwake>();
			this.Container
				.DeclareSignal<QuestStart>();
			this.Container
				.DeclareSignal<QuestFinish>();
			this.Container
				.DeclareSignal<QuestDone>();
			this.Container
				.DeclareSignal<QuestChange>();
			this.Container
				.DeclareSignal<QuestStepStart>();
			
			this.Container
				.DeclareSignal<ListenMarker>();
			this.Container
				.DeclareSignal<UnlistenMarker>();
			
			this.Container
				.DeclareSignal<TutorialStepDone>();
			this.Container
				.DeclareSignal<TutorialDone>();
			this.Container
				.DeclareSignal<TutorialQuestStart>();
			
			this.Container
				.DeclareSignal<AddSpecialItem>();
			this.Container
				.DeclareSignal<RemoveSpecialItem>();
			
			this.Container
				.DeclareSignal<ScreenMessage>();
			this.Container
				.DeclareSignal<AddItemMessage>();
			this.Container
				.DeclareSignal<ShowStatus>();
			this.Container
				.DeclareSignal<HideStatus>();
			this.Container
				.DeclareSignal<ShowMessage>();
			this.Container
				.DeclareSignal<HideMessage>();
			this.Container
				.DeclareSignal<TimeHideMessage>();
			this.Container
				.DeclareSignal<LowStatusSignal>();
			this.Container
				.DeclareSignal<CollectItems>();
			this.Container
				.DeclareSignal<PlayerLookAt>();

			this.Container
				.DeclareSignal<FindConstructionPlace>();
			this.Container
				.DeclareSignal<TestSpawnPickable>();
			this.Container
				.DeclareSignal<TestAdvSwitch>();
			this.Container
				.DeclareSignal<RenewSpawnFloatingItems>();
			
			this.Container
				.DeclareSignal<AutoMove>();
			
			this.Container
				.DeclareSignal<PlayerOnIsland>();
			this.Container
				.DeclareSignal<BuildingsChange>();
			
			this.Container
				.DeclareSignal<PressButton>();
			this.Container
				.DeclareSignal<LongrangeHit>();
		}

		/// <summary>
		/// Binds general services, scene components and helpers. This method runs before the
		/// others, so the UnityHelper object is created first.
		/// </summary>
		private void InstallHelpers()
		{
			this.Container
				.BindInterfacesAndSelfTo<MarketProxy>()
				.AsSingle();

			this.Container
				.BindInterfacesAndSelfTo<MarketProxy.Transitions>()
				.AsSingle();
			
			// Started eagerly at container start, as are InterstitialController, StepableManager
			// and GameSettings below.
			this.Container
				.BindInterfacesAndSelfTo<AddItemAfterSetNewInterface>()
				.AsSingle()
				.NonLazy();
			
			this.Container
				.BindInterfacesAndSelfTo<InterstitialController>()
				.AsSingle()
				.NonLazy();
			
			this.Container
				.BindInterfacesAndSelfTo<StepableManager>()
				.AsSingle()
				.NonLazy();
			
			this.Container
				.BindInterfacesAndSelfTo<GameSettings>()
				.AsSingle()
				.NonLazy();
			
			// FromComponentInHierarchy looks up an existing component in the scene instead of
			// creating one, so a UIHudController must be present in the hierarchy when it is first
			// resolved.
			this.Container
				.Bind<UIHudController>()
				.FromComponentInHierarchy()
				.AsSingle();
			
			this.Container
				.Bind<UIHudInterface>()
				.FromComponentInHierarchy()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<PrefabsFactory>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<NavigationStack>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<WindowsController>()
				.AsSingle();
			
			// The pool component is found in the scene by its full name; the pickable spawner and
			// manager are lazy, and FloatingItemsManager alone is NonLazy.
			this.Container.Bind<Survival.Components.PoolManager>().FromComponentInHierarchy().AsSingle();
			this.Container.BindInterfacesAndSelfTo<PickableSpawner>().AsSingle();
			this.Container.BindInterfacesAndSelfTo<PickablesManager>().AsSingle();
			this.Container.BindInterfacesAndSelfTo<FloatingItemsManager>().AsSingle().NonLazy();
			
			this.Container
				.Bind<AudioPlayer>()
				.FromComponentInHierarchy()
				.AsSingle();

			this.Container.BindInterfacesAndSelfTo<RaftManager>().AsSingle();
			
			// WithArguments passes a Settings object built from the serialized quest id into the
			// TutorialManager constructor; the value is read while installing, so changes to the
			// field after this point do not reach it.
			this.Container.BindInterfacesAndSelfTo<TutorialManager>().AsSingle().WithArguments(new TutorialManager.Settings(_startQuest));
			this.Container.BindInterfacesAndSelfTo<RegionQuestLineManager>().AsSingle();	
			this.Container.BindInterfacesAndSelfTo<WorldTimeManager>().AsSingle();
			
			// Creates a new GameObject each time this installer runs, before any binding is
			// resolved, and adds a UnityHelper component to it.
			var go = new GameObject("UnityHelper");
			var script = go.AddComponent<UnityHelper>();
			// FromInstance hands out that very component; NonLazy ensures the container injects it
			// at start even if no class requests it.
			this.Container.Bind<UnityHelper>().FromInstance(script).AsSingle().NonLazy();
			
			this.Container.BindInterfacesAndSelfTo<QuestTextMessage>().AsSingle().NonLazy();
			
			// DamageManager is created at start, like QuestTextMessage above.
			this.Container.BindInterfacesAndSelfTo<DamageManager>().AsSingle().NonLazy();
		}
		
		/// <summary>
		/// Builds the player's storages and the interaction activities. The PlayerManager call
		/// below resolves at install time, so PlayerManager must already be resolvable from this
		/// container or a parent by then.
		/// </summary>
		private void InstallInventory()
		{
			// Concrete binding only; every storage lambda below resolves this factory when its own
			// binding is first requested.
			this.Container.Bind<ContainersFactory>().AsSingle();
			// The project's PlayerManager writes and reads back this scene's inventories.
			this.Container.QueueForInject(this.Container.Resolve<PlayerManager>());
			// Three id-keyed storages: belt with 5 slots, backpack and equipment with 15 each.
			// Each call adds an IStorage under the lowercase id and a StackContainer under the
			// capitalized uid.
			this.BindStorage("Belt", 5, "belt");
			this.BindStorage("Backpack", 15, "backpack");
			this.BindStorage("Equipment", 15, "equipment");
			// The unnamed CellContainer wraps the IStorage registered under "belt", so it is built
			// on top of the 5-slot belt storage.
			this.Container.Bind<CellContainer>().FromMethod(c => c.Container.Resolve<ContainersFactory>().Cell(c.Container.ResolveId<IStorage>("belt"))).AsSingle();
			// The unnamed StackContainer is a SuperStack built from fresh Settings for Backpack
			// with 15 slots and Belt with 5. These repeat the Uid and Size values given to
			// BindStorage, so changing a size in one place leaves the other unchanged.
			this.Container.Bind<StackContainer>().FromMethod(c => c.Container.Resolve<ContainersFactory>().SuperStack(
				new Storage.Settings {Uid = "Backpack", Size = 15}, new Storage.Settings {Uid = "Belt", Size = 5})).AsSingle();
			// The qualified name selects the activity Consume, not the signal with the same name
			// from Survival.Signals.
			this.Container.Bind<IActivityOld>().To<Survival.Activities.Consume>().AsSingle();
			this.Container.BindInterfacesAndSelfTo<Repair.RepairManager>().AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<Caster>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<HelperRaycastForPickRes>()
				.AsSingle();
			
			// IActivity is bound once per activity class below. Zenject keeps all of these
			// bindings, so a consumer can inject them as a list, while a request for a single
			// IActivity would match several bindings.
			this.Container
				.Bind<IActivity>()
				.To<Survival.Activities.Weapon>()
				.AsSingle();
			
			this.Container
				.Bind<IActivity>()
				.To<Bow>()
				.AsSingle();			
			
			this.Container
				.Bind<IActivity>()
				.To<Survival.Activities.Hook>()
				.AsSingle();
			
			this.Container
				.Bind<IActivity>()
				.To<Axe>()
				.AsSingle();
			
			// Build is bound to all its interfaces and its own type, unlike the neighbouring
			// activities, which are bound only as IActivity.
			this.Container
				.BindInterfacesAndSelfTo<Build>()
				.AsSingle();
			
			this.Container
				.Bind<IActivity>()
				.To<Fishing>()
				.AsSingle();

			this.Container
				.Bind<IActivity>()
				.To<PickWithPickaxe>()
				.AsSingle();			
			
			this.Container
				.Bind<IActivity>()
				.To<PickWithAxe>()
				.AsSingle();

			this.Container
				.Bind<IActivity>()
				.To<PickWithEmptyHands>()
				.AsSingle();

			this.Container
				.Bind<IActivity>()
				.To<Pickup>()
				.AsSingle();

			this.Container
				.Bind<IActivity>()
				.To<Survival.Activities.Island>()
				.AsSingle();

			this.Container
				.Bind<IActivity>()
				.To<Survival.Activities.Station>()
				.AsSingle();

			this.Container
				.Bind<IActivity>()
				.To<PickupContainer>()
				.AsSingle();

			// ActivityController and SelectionManager are lazy singletons created when first
			// injected.
			this.Container
				.BindInterfacesAndSelfTo<ActivityController>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<SelectionManager>()
				.AsSingle();
		}

		/// <summary>
		/// Adds two bindings for one storage, both built lazily by ContainersFactory from the same
		/// Uid and Size. For example, BindStorage("Belt", 5, "belt") gives an IStorage with id
		/// "belt" from Container(Uid "Belt", Size 5) and a StackContainer with id "Belt" from Stack
		/// with the same settings. Injecting either requires the matching id.
		/// </summary>
		private void BindStorage(string uid, int size, string id)
		{
			this.Container.Bind<IStorage>().WithId(id)
				.FromMethod(c => c.Container.Resolve<ContainersFactory>().Container(new Storage.Settings {Uid = uid, Size = size})).AsSingle();
			this.Container.Bind<StackContainer>().WithId(uid)
				.FromMethod(c => c.Container.Resolve<ContainersFactory>().Stack(new Storage.Settings {Uid = uid, Size = size})).AsSingle();
		}

		/// <summary>
		/// Only LevelUpManager is bound for the player here.
		/// </summary>
		private void InstallPlayer()
		{
			this.Container.BindInterfacesAndSelfTo<LevelUpManager>().AsSingle();
		}
		
		/// <summary>
		/// Splits the GUI bindings into the HUD and building group, then the windows and popups
		/// group.
		/// </summary>
		private void InstallGui()
		{
			this.InstallUi();
			this.InstallUx();
		}

		
		private void InstallUi()
		{
			this.Container
				.BindInterfacesAndSelfTo<UiPointer>()
				.AsSingle();

			// This singleton is also the type passed to EnterTo at the end of InstallBindings.
			this.Container
				.BindInterfacesAndSelfTo<HudPanelManager>()
			    .AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<HudControlsManager>()
			    .AsSingle();
			this.Container
				.BindInterfacesAndSelfTo<HudControlsManager.Transitions>()
				.AsSingle();
			this.Container
				.BindInterfacesAndSelfTo<HudDamageManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<HudBeltManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<HudFishingBobber>()
				.AsSingle();
			
			// Movement, ArmsDrawer and BuilderPreview are existing scene components found in the
			// hierarchy, so each must exist in the scene.
			this.Container
				.Bind<Movement>()
				.FromComponentInHierarchy()
				.AsSingle();
			
			this.Container
				.Bind<ArmsDrawer>()
				.FromComponentInHierarchy()
				.AsSingle();

			this.Container.Bind<BuilderPreview>().FromComponentInHierarchy().AsSingle();

			this.Container
				.BindInterfacesAndSelfTo<Coordinates>()
				.AsSingle();
			this.Container
				.BindInterfacesAndSelfTo<HorizontalPlane>()
				.AsSingle();
			this.Container
				.BindInterfacesAndSelfTo<Building>()
				.AsSingle();
			this.Container
				.BindInterfacesAndSelfTo<Builder>()
				.AsSingle();
			this.Container
				.BindInterfacesAndSelfTo<BuilderPreviewManager>()
				.AsSingle();
			this.Container
				.BindInterfacesAndSelfTo<PreviewFactory>()
				.AsSingle();
			// BuilderHelper is the only NonLazy binding in this group; the other building classes
			// are created when first injected.
			this.Container
				.BindInterfacesAndSelfTo<BuilderHelper>()
				.AsSingle().NonLazy();
		}

		/// <summary>
		/// Binds the window, popup, shop, quest and status managers along with their nested
		/// Transitions classes, plus a few scene-level objects at the end.
		/// </summary>
		private void InstallUx()
		{
			this.Container
				.BindInterfacesAndSelfTo<HealthManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<HealthManager.Transitions>()
				.AsSingle();
			this.Container
				.BindInterfacesAndSelfTo<LowStatusManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<LowStatusManager.Transitions>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<StatusSignals>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<TextMessageSignals>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<PlayerStatus>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<PauseManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<PauseManager.Transitions>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<ExitFromGameManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<CraftingManager>()
				.AsSingle();
		
			this.Container
				.BindInterfacesAndSelfTo<CraftingStudiedManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<CraftUpgradableManager>()
				.AsSingle();
			
			// NonLazy, so BackpackManager exists from container start while its Transitions class
			// stays lazy.
			this.Container
				.BindInterfacesAndSelfTo<BackpackManager>()
				.AsSingle()
				.NonLazy();
			this.Container
				.BindInterfacesAndSelfTo<BackpackManager.Transitions>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<NeedMoreProcessesManager>()
				.AsSingle();
			this.Container
				.BindInterfacesAndSelfTo<NeedMoreProcessesManager2>()
				.AsSingle();
			this.Container
				.BindInterfacesAndSelfTo<NeedMoreProcessesManager.Transitions>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<BuyMoreManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<Survival.Windows.BankManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<QuestsManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<SpecialOfferManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<SpecialOfferManager.Transitions>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<SpecialOfferStarter>()
				.AsSingle()
				.NonLazy();
			
			this.Container
				.BindInterfacesAndSelfTo<SpecialOfferStarter.Transitions>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<SpecialOfferIconManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<NewYearWindowManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<NewYearWindowManager.Transitions>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<NewYearInfoWindowManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<SandboxWindowManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<TimeOffersManager>()
				.AsSingle().NonLazy();
			
			this.Container
				.BindInterfacesAndSelfTo<TimeOfferIconPanelManager>()
				.AsSingle();

			this.Container
				.BindInterfacesAndSelfTo<PremiumForShopManager>()
				.AsSingle();
		
			this.Container
				.BindInterfacesAndSelfTo<InventoryInfoManagerNEW>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<InventoryInfoManagerNEW.Transitions>()
				.AsSingle();
			
			// The first of three IBackpack bindings, with DropContainerManagerClosed and
			// LongUnlockManager below; as with IActivity, the contract holds several
			// implementations.
			this.Container
				.Bind<IBackpack>()
				.To<Survival.Windows.Panels.DropContainerManager>()
				.AsSingle();
			
			// This is the DropContainerManager in Survival.Windows.Panels; a different class with
			// the same name in DropContainers is bound further down, so both uses are fully
			// qualified.
			this.Container
				.BindInterfacesAndSelfTo<Survival.Windows.Panels.DropContainerManager.Transitions>()
				.AsSingle();
			
			this.Container
				.Bind<IBackpack>()
				.To<DropContainerManagerClosed>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<DropContainerManagerClosed.Transitions>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<DublonChestOpenManager>()
				.AsSingle();

			this.Container
				.BindInterfacesAndSelfTo<DublonChestOpenManager.Transitions>()
				.AsSingle();			
			
			this.Container
				.BindInterfacesAndSelfTo<ArmyBoxOpenManager>()
				.AsSingle();	
			
			this.Container
				.BindInterfacesAndSelfTo<MainBoxOpenManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<MainBoxOpenManager.Transitions>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<LotteryBoxWindowManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<LotteryBoxWindowManager.Transitions>()
				.AsSingle();			
			
			this.Container
				.BindInterfacesAndSelfTo<MainBoxPrizeOpenManager>()
				.AsSingle();
			
			// The controller is started at container start, while the DublonChestOpenManager
			// window above is lazy.
			this.Container
				.BindInterfacesAndSelfTo<DublonChestOpenController>()
				.AsSingle()
				.NonLazy();
			
			this.Container
				.BindInterfacesAndSelfTo<DublonChestOpenController.Transitions>()
				.AsSingle();

			this.Container
				.Bind<IBackpack>()
				.To<LongUnlockManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<LongUnlockManager.Transitions>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<LongUnlockDonePopupManager>()
				.AsSingle();

			
			this.Container
				.BindInterfacesAndSelfTo<DragInventoryManagerExtendable>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<DragInventoryManagerExtendable.Transitions>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<ChestManagerExtendable>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<ChestManagerExtendable.Transitions>()
				.AsSingle();

			this.Container
				.BindInterfacesAndSelfTo<ManufactureManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<ManufactureManager.Transitions>()
				.AsSingle();
			
            this.Container
                .BindInterfacesAndSelfTo<StationBonfireManager>()
                .AsSingle();
             
            this.Container
                .BindInterfacesAndSelfTo<StationBonfireManager.Transitions>()
                .AsSingle();
             
             
            this.Container
                .BindInterfacesAndSelfTo<ChristmasManager>()
                .AsSingle();
             
            this.Container
                .BindInterfacesAndSelfTo<ChristmasManager.Transitions>()
                .AsSingle();
			
			
			this.Container
				.BindInterfacesAndSelfTo<FabricManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<CollectorManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<RecipesManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<RecipesUpgradableManager>()
				.AsSingle();

			this.Container
				.BindInterfacesAndSelfTo<CraftRecipesStudiedManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<CraftInfoManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<CraftInfoManager.Transitions>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<CraftStudiedInfoManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<CraftStudiedInfoManager.Transitions>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<ThirstHungerAlertManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<HpAlertManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<HpAlertManager.Transitions>()
				.AsSingle();

            this.Container
                .BindInterfacesAndSelfTo<AlertPopupManager>()
                .AsSingle();

            this.Container
	            .BindInterfacesAndSelfTo<VideoUnavailablePopup>()
	            .AsSingle();
            
            this.Container
	            .BindInterfacesAndSelfTo<ScoreItemsForGameOver>()
	            .AsSingle();

            this.Container
	            .BindInterfacesAndSelfTo<RatingRaftManager>()
	            .AsSingle();
            
            this.Container
                .BindInterfacesAndSelfTo<GoToStatusStoragePopupManager>()
                .AsSingle();
            
            this.Container
	            .BindInterfacesAndSelfTo<GoToStatusStoragePopupManager.Transitions>()
	            .AsSingle();			            
			
			this.Container
                .BindInterfacesAndSelfTo<BuildStatusStoragePopupManager>()
                .AsSingle();
            
            this.Container
	            .BindInterfacesAndSelfTo<BuildStatusStoragePopupManager.Transitions>()
	            .AsSingle();
            
            this.Container
	            .BindInterfacesAndSelfTo<YesNoPopupManager>()
	            .AsSingle();
						
			this.Container
				.BindInterfacesAndSelfTo<HintStatusManager>()
				.AsSingle();

            this.Container
                .BindInterfacesAndSelfTo<ConstructionUpgradePopupManager>()
                .AsSingle();
            
			this.Container
                .BindInterfacesAndSelfTo<ItemsPurchasePopupManager>()
                .AsSingle();
			
			
			this.Container
				.BindInterfacesAndSelfTo<ItemsPurchaseWithVideoManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<ItemsPurchaseWithVideoManager.Transitions>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<NewYearItemPurchaseManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<VideoForDublonsManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<SpeedUpPopupManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<UpgradeForDublonsManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<PurchaseDonePopupManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<ChangeNamePopupManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<AlertAttentionPopupManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<BackpackInfoManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<NotEnoughSpacePopupManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<NotEnoughSpacePopupManager.Transitions>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<ExtendStoragePopupManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<DoubleRewardManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<DoubleRewardManager.Transitions>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<NoAdvManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<NoAdvManager.Transitions>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<RegularIAPsManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<RegularIAPsManager.Transitions>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<ModernShopManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<ModernShopManager.Transitions>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<PurchasePopupManager>()
				.AsSingle();
			
			// NonLazy, so the red marker logic is running even before the shop window is first
			// opened.
			this.Container
				.BindInterfacesAndSelfTo<RedMarkerForModernShopManager>()
				.AsSingle()
				.NonLazy();
			
			this.Container
				.BindInterfacesAndSelfTo<ShopInCraftManager>()
				.AsSingle();
			
			// Bound only as its concrete type, with no interfaces.
			this.Container.Bind<ModernShop.Other.BlockingTimers>().AsSingle();
			this.Container.BindInterfacesAndSelfTo<ItemFindOnMapPopupManager>().AsSingle();
			this.Container.BindInterfacesAndSelfTo<UpdatesAnnounceManager>().AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<SuperboxManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<SuperboxManager.Transitions>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<SuperboxReceivePrizeManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<SuperboxReceivePrizeManager.Transitions>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<BackpackExtender>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<MailManager>()
				.AsSingle();
			
			
			this.Container
				.BindInterfacesAndSelfTo<QuestsNewManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<QuestsNewManager.Transitions>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<NewHudQuestManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<NewHudQuestManager.Transitions>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<QuestStarter>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<NewGameManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<EffectPanelManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<StationManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<StationManager.Transitions>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<StationUpgradableManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<StationUpgradableManager.Transitions>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<StatusStorageManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<StatusStorageManager.Transitions>()
				.AsSingle();

			this.Container
				.BindInterfacesAndSelfTo<VideoOrDublonsPopupManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<UpgradeStationManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<UpgradeStationManager.Transitions>()
				.AsSingle();
			
			// The DropContainers version of DropContainerManager, bound with all its interfaces,
			// unlike the Panels version, which is bound only as IBackpack.
			this.Container
				.BindInterfacesAndSelfTo<DropContainers.DropContainerManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<DropContainers.DropContainerManager.Transitions>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<HudQuestManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<QuestSignals>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<ExpirienceManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<ExpirienceManager.Transitions>()
				.AsSingle();
			
			
			this.Container
				.BindInterfacesAndSelfTo<ProcessesManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<ProcessesManager.Transitions>()
				.AsSingle();

			// DeathController starts at container start, so it is active from the beginning of the
			// scene.
			this.Container
				.BindInterfacesAndSelfTo<DeathController>()
				.AsSingle()
				.NonLazy();
			
			this.Container
				.BindInterfacesAndSelfTo<SaveGameManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<MovementController>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<PlayerStatusManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<Consumator>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<CraftingQueue>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<ResourcesManager>()
				.AsSingle();
			

			this.Container
				.BindInterfacesAndSelfTo<QuestManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<QuestManager.Transitions>()
				.AsSingle();
			
			// EventQuestStarter is created at start, while QuestManager and its Transitions stay
			// lazy.
			this.Container
				.BindInterfacesAndSelfTo<EventQuestStarter>()
				.AsSingle()
				.NonLazy();
			
			
			// The conditional binding limits this raw string to UITutorialView, so no other class
			// that injects a string receives the quest id.
			this.Container.Bind<string>()
				.FromInstance(_startQuest)
				.WhenInjectedInto<UITutorialView>();
			
			
			
			this.Container
				.BindInterfacesAndSelfTo<StopTrainingManager>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<StopTrainingManager.Transitions>()
				.AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<ConsoleManager>()
				.AsSingle()
				.NonLazy();
			
			
			// InventoryObserver, HudMarkerManager, HealthBarManager and MapEventsManager are all
			// NonLazy.
			this.Container
				.BindInterfacesAndSelfTo<InventoryObserver>()
				.AsSingle()
				.NonLazy();
			
			this.Container
				.BindInterfacesAndSelfTo<InventoryObserver.Transitions>()
				.AsSingle();

			this.Container
				.BindInterfacesAndSelfTo<HudMarkerManager>()
				.AsSingle()
				.NonLazy();

			this.Container
				.BindInterfacesAndSelfTo<HealthBarManager>()
				.AsSingle()
				.NonLazy();

			this.Container
				.BindInterfacesAndSelfTo<MapEventsManager>()
				.AsSingle()
				.NonLazy();
			// BindInstance registers the inspector asset under its own type; the value is taken
			// when this line runs.
			this.Container.BindInstance(_events);

			// Camera.main is read once, while installing, and returns the first enabled camera
			// tagged MainCamera, or null if there is none. Only HealthBarManager receives it
			// through this binding.
			this.Container.Bind<Camera>().FromInstance(Camera.main)
				.WhenInjectedInto<HealthBarManager>();

			this.Container.BindInterfacesAndSelfTo<AdvertiseShow>().AsSingle();
			this.Container.BindInterfacesAndSelfTo<AdvertiseShow.Transitions>().AsSingle();

			this.Container.BindInterfacesAndSelfTo<RedMarkManager>().AsSingle();
			
			this.Container
				.BindInterfacesAndSelfTo<Player3dManager>()
				.AsSingle();
			// The 3D player view must already exist in the scene, because it is found in the
			// hierarchy rather than created.
			this.Container
				.Bind<Player3dView>()
				.FromComponentInHierarchy()
				.AsSingle();
			
			// DaysManager and ArmorDamage are the final NonLazy singletons, created when the
			// container starts.
			this.Container
				.BindInterfacesAndSelfTo<DaysManager>()
				.AsSingle()
				.NonLazy();

			this.Container
				.BindInterfacesAndSelfTo<ArmorDamage>()
				.AsSingle()
				.NonLazy();

		}

		/// <summary>
		/// Static event set to an empty delegate, so raising it needs no null check. Because it is
		/// static, handlers stay attached after this installer is destroyed unless they remove
		/// themselves.
		/// </summary>
		public static event Action OnQuit = delegate { };

		/// <summary>
		/// Unity sends this message to the component when the application quits; it forwards the
		/// call to every OnQuit subscriber.
		/// </summary>
		private void OnApplicationQuit()
		{
			OnQuit();
		}

		/// <summary>
		/// The ContextMenu attribute adds a "Clear" item to this component's context menu in the
		/// inspector. Choosing it deletes every PlayerPrefs key, then Save writes that empty state
		/// to storage.
		/// </summary>
		[ContextMenu("Clear")]
		private void ClearPrefs() {
			PlayerPrefs.DeleteAll();
			PlayerPrefs.Save();
		}
	}
}
