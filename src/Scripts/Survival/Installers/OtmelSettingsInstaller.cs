/*
 * A Zenject installer asset that holds inspector-assigned settings objects and binds them into the
 * container as instances. Every serialized field is bound under its own type, with two exceptions:
 * the quest array contributes only the element chosen for the A/B group, and the item prefabs are
 * bound by interface. Stations and constructions are given the items database during installation.
 * One Status object is created and bound for each status setting.
 */
using Acme.AbTest;
using Acme.Joys;
using Acme.Localization.Controllers;
using Construct.Model;
using DropContainers.Resource;
using Other.ScriptableObject;
using Quests;
using Setting.ScriptableObject;
using Survival;
using Survival.Ai.Enemy.Models;
using Survival.Ai.Vehicles;
using Survival.Controllers;
using Survival.Drag;
using Survival.Models;
using Survival.Scales.Statuses;
using Survival.Weapon.Models;
using Things.Models;
using UnityEngine;
using UnityEngine.Audio;
using Zenject;

namespace Installers
{
	[CreateAssetMenu(menuName = "Settings/Otmel Settings", fileName = "OtmelSettings")]
	public class OtmelSettingsInstaller : ScriptableObjectInstaller<OtmelSettingsInstaller>
	{
		/// <summary>
		/// Zenject fills this when it injects the installer, before InstallBindings runs, so an
		/// AbTestManager must be resolvable from this container or a parent.
		/// </summary>
		[Inject] private AbTestManager _abTest;
		
		[Header("Player")]
		[SerializeField] private JoysPlayerSettings _player;
		[SerializeField] private MovementControllerSettings _motion;
		[SerializeField] private StatusesSettings _statusesSettings;
		[SerializeField] private StartIngridients _startIngredient;
		[SerializeField] private PlayerLevels _playerLevels;
		[SerializeField] private ExtendableBackpackSettings _backpackSettings;

		[Header("Quests")]
		[SerializeField] private QuestsDatabase[] _questsData;

		[Header("Inventory")]
		[SerializeField] private Items _items;
		[SerializeField] private ArmsData _armsData;
		[SerializeField] private Pickables _pickables;
		[SerializeField] private ResourcesDataBase _resources;
		[SerializeField] private Stations _stations;
		
		[Header("Buildings")] 
		[SerializeField] private Construct.Model.Coordinates.Settings _construction;
		[SerializeField] private Constructions _constructions;

		[Header("Floating")]
		[SerializeField] private ItemPrefabs _itemPrefabs;
		[SerializeField] private ItemGenerator _generator;
		[SerializeField] private DropContainers.Resource.DropContainers _dropContainers;
		/// <summary>
		/// Bound as an AudioMixer; GameSettings takes an AudioMixer in its constructor and writes
		/// its "Volume" parameter.
		/// </summary>
		[SerializeField] private AudioMixer _mixer;
		
		[Header("Enemies")]
		[SerializeField] private EnemyModels _enemyModels;
		[SerializeField] private EnemyPrefab _modelsEnemy;
		
		[Header("Vehicles")]
		[SerializeField] private ModelVehicles _modelVehicles;
		
		[Header("Weapons")]
		[SerializeField] private WeaponModels _weaponModels;
		
		[Header("Raycaster")]
		[SerializeField] private Survival.Activities.Pickup.Settings _pickupSettings;
		[SerializeField] private Survival.Activities.Station.Settings _stationSettings;
		[SerializeField] private Survival.Activities.PickupContainer.Settings _pickupContainerSettings;
		
		
		[Header("----- Time -----")]
		[SerializeField] private WorldTime _worldTime;

		[Header("----- Graphics -----")]
		[SerializeField] private GraphicsSetting _graphics;

		[Header("----- Link -----")]
		[SerializeField] private DescriptionBase _descriptionBase;
		[Header("----- Christmas -----")]
		[SerializeField] private ChristmasGifts _christmasGifts;

		[Header("----- Other ------")]
		[SerializeField] private EventParams _eventParams;
		[SerializeField] private HealthRegenerationSettings _healthRegeneration;
		[SerializeField] private Survival.Controllers.Windows.ProcessesSettings _processes;
		[SerializeField] private Survival.Scales.DataBase.CharacteristicsData _characteristics;
		[SerializeField] private Survival.Scales.DataBase.EffectsData _effects;
		[SerializeField] private PickableSpawner.Settings _pickableSpawner;
		[SerializeField] private FloatingItemsManager.Settings _floatingItems;
		[SerializeField] private Survival.Islands.Data.Enemies.Managers _enemyManagers;
		[SerializeField] private Boxes.BoxSettings _boxes;
		[SerializeField] private Acme.Market.IAPsDataBase _iaps;
		[SerializeField] private Acme.Market.GoodsDataBase _goods;
		[SerializeField] private Other.SocialButtonSettings _socialButtons;
		[SerializeField] private DefaultNamespace.ModernShop.ModernShopData _modernShop;
		[SerializeField] private DefaultNamespace.NewYear.NewYearSettings _newYear;
		[SerializeField] private DefaultNamespace.TimeOffers.TimeOffersData _timeOffers;
		[SerializeField] private DefaultNamespace.TimeOffers.TimeOffersGraphics _timeOffersGraphics;
		[SerializeField] private InteractionObjects.LongUnlock.LongUnlockData _longUnlock;

		[Header("----- Islands ------")]
		[SerializeField] private Survival.Islands.Data.IslandPrefabs _islandPrefabs;
		[SerializeField] private Survival.Islands.Data.IslandMarkerData _islandMarkers;
		[SerializeField] private Survival.Islands.Data.IslandRequired _islandRequired;
		[SerializeField] private Survival.Islands.IslandDrop.IslandDropData _islandDrop;
		[SerializeField] private Survival.Islands.ResOnIsland.Model.ResOnIslandData _resOnIsland;
		[SerializeField] private Survival.Islands.ResOnIsland.Model.ResOnIslandPrefabs _resOnIslandPrefabs;
		[SerializeField] private Survival.Islands.Data.Drop.DropPrefabs _dropPrefabs;
		[SerializeField] private Survival.Islands.Data.TrashPrefabs _trashPrefabs;
		[SerializeField] private Survival.Islands.Data.Enemies.EnemiesOnIslands _enemiesOnIslands;
		[SerializeField] private Survival.Islands.Data.IslandsEnvironmentObjects _islandsEnvironment;

		/// <summary>
		/// Most of these calls only register objects; the exceptions that run code at install time
		/// are the A/B lookup, the stations and constructions setup, and the Status creation loop.
		/// </summary>
		public override void InstallBindings()
		{
			Container.BindInstance(_enemyModels);
			Container.BindInstance(_modelVehicles);
			Container.BindInstance(_modelsEnemy);
			Container.BindInstance(_playerLevels);
			Container.BindInstance(_items);
			Container.BindInstance(_statusesSettings);
			Container.BindInstance(_motion);
			Container.BindInstance(_startIngredient);
			// GetGroupData chooses from the quests array by A/B test group, and the chosen value
			// is bound rather than the array.
			Container.BindInstance(_abTest.GetGroupData(_questsData));
			Container.BindInstance(_player);
			Container.BindInstance(_backpackSettings);
			Container.BindInstance(_construction);
			Container.BindInstance(_constructions);
			Container.BindInstance(_armsData);
			Container.BindInstance(_pickables);
			Container.BindInstance(_resources);
			Container.BindInstance(_stations);
			// Both calls run immediately during installation, so the items asset and these two
			// assets must be assigned before the installer runs.
			_stations.Inject(_items);
			_constructions.Initialize(_items);
			Container.BindInstance(_generator);
			Container.BindInstance(_dropContainers);
			// Registered only under IPrefabProvider, so consumers must request the interface
			// rather than ItemPrefabs.
			Container.Bind<IPrefabProvider>().FromInstance(_itemPrefabs).AsSingle();
			Container.BindInstance(_mixer);
			Container.BindInstance(_pickupSettings);
			Container.BindInstance(_pickupContainerSettings);
			Container.BindInstance(_stationSettings);
			Container.BindInstance(_worldTime);
			Container.BindInstance(_graphics);
			Container.BindInstance(_descriptionBase);
			Container.BindInstance(_christmasGifts);
			Container.BindInstance(_eventParams);
			Container.BindInstance(_weaponModels);
			Container.BindInstance(_healthRegeneration);
			Container.BindInstance(_processes);
			Container.BindInstance(_characteristics);
			Container.BindInstance(_effects);
			Container.BindInstance(_pickableSpawner);
			Container.BindInstance(_floatingItems);
			Container.BindInstance(_enemyManagers);
			Container.BindInstance(_boxes);
			Container.BindInstance(_iaps);
			Container.BindInstance(_goods);
			Container.BindInstance(_socialButtons);
			Container.BindInstance(_modernShop);
			Container.BindInstance(_newYear);
			Container.BindInstance(_timeOffers);
			Container.BindInstance(_timeOffersGraphics);
			Container.BindInstance(_longUnlock);
			Container.BindInstance(_islandPrefabs);
			Container.BindInstance(_islandMarkers);
			Container.BindInstance(_islandRequired);
			Container.BindInstance(_islandDrop);
			Container.BindInstance(_resOnIsland);
			Container.BindInstance(_resOnIslandPrefabs);
			Container.BindInstance(_dropPrefabs);
			Container.BindInstance(_trashPrefabs);
			Container.BindInstance(_enemiesOnIslands);
			Container.BindInstance(_islandsEnvironment);
			// Each status setting yields its own Status under the same type. Zenject injects
			// several bindings of one type together as a List<Status>.
			foreach (var setting in _statusesSettings.Settings)
			{
				Container.BindInstance(new Status(setting));
			}
		}
	}
}
