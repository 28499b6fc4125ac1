/*
 * Runs one island's life cycle on the map. It builds the island view from a prefab, places a
 * clickable map marker after a delay, and, once the requirement, availability and movement checks
 * pass, opens the sail window. The trip runs MovingToIsland, then a shading fade, then
 * MoveToIsland: the boat swims while the game stays paused and the swim window counts down. The
 * swim window then calls EndMove, which fades again into EndMoveToIsland and StartScene;
 * StartScene places the player, spawns content, saves and reports analytics. CreateIsland must run
 * first because it sets the model, the island object and the activity observer that every later
 * step reads.
 */
using System;
using System.Collections.Generic;
using Acme.Analytics;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Construct.Controllers;
using Construct.Replace.Signals;
using Containers.Controllers;
using DefaultNamespace;
using DG.Tweening;
using UnityEngine;
using Dialogs.Signals;
using Acme.Helpers;
using Markers;
using Markers.Models;
using Markers.Signals;
using Observer;
using Observer.Interfaces;
using Quests;
using Setting.Models;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Helpers;
using Survival.Islands.Data;
using Survival.Islands.ResOnIsland;
using Survival.Islands.ResOnIsland.Model;
using Survival.Islands.View;
using Survival.Islands.View.Windows.Managers;
using Survival.Islands.View.Windows.View;
using Survival.Signals;
using Acme.Utils;
using Adrvertise;
using Survival.Drawers;
using Survival.GlobalMap;
using Survival.GlobalMap.Data;
using Survival.Views;
using Survival.Windows;
using Zenject;

namespace Survival.Islands
{
	public class IslandManager
	{
		private Marker _marker;
		private OpenSignal<SwimToIslandWindowManager> _swimIsland;

		private IslandModel _model;
		private GameObject _island;

		[Inject] private DiContainer _di;
		[Inject] private ListenMarker _listenMarker;
		[Inject] private UnlistenMarker _unlistenMarker;
		[Inject] private IslandPrefabs _islandPrefabs;
		[Inject] private MovementController _movement;
		[Inject] private View.Boat _boat;
		[Inject] private IslandCheckConditions _checkConditions;
		private BoatView _boatView;
		[Inject] private Shading _shading;
		[Inject] private WindowsController _windows;
		[Inject] private SwimToIslandWindowManager _swimToIslandWindow;
		[Inject] private SwimIslandWindow _swimWindow;
		[Inject] private AnalyticsManager _analytics;
		[Inject] private AnalyticsRaft _analyticsRaft;
		[Inject] private Pause _pause;
		[Inject] private ScreenStateChange _screenState;
		[Inject] private ObserverManager _observerManager;
		[Inject] private GameSettings _gameSettings;
		[Inject] private AdvertiseShow _advertise;
		[Inject] private CraftBuilding _craftBuilding;
		[Inject] private HudMarkerManager _hudMarkerManager;
		[Inject] private TutorialQuestStart _questStart;
		[Inject] private StatisticsInc _statisticsInc;
		[Inject] private StatisticsAdd _statisticsAdd;
		[Inject] private SpawingObjectsManagerForIsland _spawing;
		[Inject] private SpawningResOnIslandManager _resSpawing;
		[Inject] private IslandMarkerData _islandMarkerDB;
		[Inject] private EventMessage _eventMessage;
		[Inject] private GameTimer _gameTimer;
		[Inject] private PlayerOnIsland _playerOnIsland;
		[Inject] private JourneyManager _journeyManager;
		[Inject] private QuestManager _questManager;
		[Inject] private ArmsDrawer _armsDrawer;
		[Inject] private HudPanelView _hudPanelView;
		[Inject] private DialogSignals _dialogSignals;
		[Inject] private ReplaceSignals _replaceSignals;
		[Inject] private InterstitialController _interstitialController;

		/// <summary>
		/// Callback supplied by the constructor and invoked once the island scene has started.
		/// </summary>
		private System.Action _save;
		
		private float _isStart = 0f;
		/// <summary>
		/// True while OnPause and OnScreenStateChange are subscribed, so the trip never subscribes
		/// them twice and unsubscribing only happens once.
		/// </summary>
		private bool _isListen;
		private IObserverLite<bool> _observableIsUseActivity;
		
		/// <summary>
		/// Reads the "UseActivity" observer fetched in CreateIsland. While it is true, island
		/// clicks are ignored.
		/// </summary>
		private bool _isUseActivity { get => _observableIsUseActivity.Value; }

		public IslandManager(System.Action save)
		{
			_save = save;
		}

		private void InitReplace()
		{
		}

		public GameObject Island => _island;
		
		public View.IslandView IslandView { get; private set; }

		/// <summary>
		/// Creates an empty root named after the prefab and instantiates the prefab under it as the
		/// view's Image. It then injects the root so that its components get their dependencies,
		/// and finally initializes the view with the prefab's resource path.
		/// </summary>
		private IslandView PrepareIslandView(IslandTypes type, Transform parent)
		{
			IslandPrefabs.IslandResource resource = _islandPrefabs.GetIsland(type);

			_island = new GameObject(resource.View.name);
			_island.transform.parent = parent;
			IslandView islandView = _island.AddComponent<IslandView>();
			islandView.Image = UnityEngine.Object.Instantiate(resource.View, _island.transform);
			_di.InjectGameObject(_island);

			string path = _islandPrefabs.GetPath(resource);
			islandView.Initial(path);
			return islandView;
		}

		public void CreateIsland(IslandModel model, Transform parent)
		{
			_observableIsUseActivity = _observerManager.GetObserver<bool>("UseActivity");
			
			_isStart = 0f;

			_model = model;

			IslandView = PrepareIslandView(model.IslandType, parent);
			if (IslandView == null)
				Debug.LogErrorFormat("[{0}]| can't find IslandGameObject on island {1}", GetType(), model.Index);

			_island.gameObject.SetActive(true);
			_boatView = _island.GetComponentInChildren<BoatView>();
			if (_boatView != null)
				_boatView.gameObject.SetActive(false);

			_island.transform.position = model.Position;

			// For example, an object with instance id 5120 gives "Island5120". This id keys the
			// spawned trash and resources that DestroyIsland removes, and it is the marker's uid.
			_model.id = $"Island{_island.GetInstanceID()}";

			// Markers appear 6 seconds after creation. The Create*Marker methods return early if
			// the island object is gone by then.
			DOVirtual.DelayedCall(6, () =>
			{
				if (model.Index.IsTutorial())
					CreateTutorialMarker();
				else
					CreateMarker();
			});
		}


		/// <summary>
		/// Does nothing until a marker exists. The marker is hidden when the journey has no entry
		/// for this island or the entry is not open.
		/// </summary>
		public void SetMarker(MarkerData data)
		{
			if (_marker == null)
				return;

			_marker.NewRomb = data.Marker;
			
			PlaceIndex availableByte = _journeyManager.GetAvailableIsland(_model.Index);
			_marker.Hide = availableByte == null || !availableByte.Open;
		}

		/// <summary>
		/// Removes markers first, then the trash and resources spawned under this island's id, then
		/// the island object and its cached prefab, and finally clears the model's containers and
		/// resets both spawners.
		/// </summary>
		public void DestroyIsland()
		{
			DestroyMarkers();

			_spawing.DestroyTrash(_model.id);
			_spawing.DestroyResourcesOnIsland(_model.id);

			UnityEngine.Object.Destroy(_island);
			_islandPrefabs.DisposeIsland(_model.IslandType);

			UnityEngine.Object.Destroy(_boatView);
			_model.Containers.Clear();
			
			_spawing.Destroy();
			_resSpawing.Destroy();
		}

		public void CreateTutorialMarker()
		{
			if(_island == null || _island.gameObject == null )
			{
				return;
			}
			
			Debug.Log("[IslandManager] Create tutorial marker");
			
			MarkerData m = MarkerData.Default;

			// The marker floats 33 units above the island's position.
			_marker  = new Marker(
				"Tutorialisland",
				m.Icon,
				_island.transform.position + Vector3.up * 33f,
				Color.white, 
				Color.white,
				OnIslandClick,
				m.ScaleFloat
				);
			_marker.MarkerType = Marker.Type.Island;
			
			_marker.SupportUid = "Tutorialisland";
			_marker.NewRomb = m.Marker;

			// Adds the arrow and pulse only while quest "Quest8" or "Quest20_0" is started, and
			// only once.
			if (_questManager.Started.Exists(x => x.Uid == "Quest8" || x.Uid == "Quest20_0") && !_marker.WithArrow)
			{
				_marker.WithArrow = true;
				_marker.ArrowSize = 25f;
				_marker.IsPulse = true;
			}

			_listenMarker.Fire(_marker);
		}

		private void CreateMarker()
		{
			if(_island == null || _island.gameObject == null )
			{
				return;
			}
			
			MarkerData m = _islandMarkerDB.GetMarkerData(_model.IslandType);

			_marker  = new Marker(
				_model.id,
				m.Icon,
				_island.transform.position + Vector3.up * 33f,
				Color.white, 
				Color.white,
				OnIslandClick,
				m.ScaleFloat
			);
			_marker.MarkerType = Marker.Type.Island;
			
			// Dots in the index text become underscores, so an index printed as "2.3" gives
			// "Island_2_3".
			_marker.SupportUid = "Island_" + _model.Index.ToString().Replace('.', '_');
			SetMarker(m);
			_listenMarker.Fire(_marker);
		}

		/// <summary>
		/// Any pending replace is reset before the gates run. CheckRequirements opens its own
		/// request window when it returns false, so this method just stops.
		/// </summary>
		public void OnIslandClick()
		{
			if (ReplaceSignals.IsReplace)
			{
				_replaceSignals.ResetReplace.Fire();
			}

			if (_isUseActivity)
				return;

			if (_movement.IsOnIsland())
				return;

			if (!_checkConditions.CheckRequirements(_model))
				return;

			PlaceIndex availableByte = _journeyManager.GetAvailableIsland(_model.Index);
			if (availableByte == null || !availableByte.Open)
				return;

			// The window is given this manager, the cost and the description before the open
			// signal fires.
			_swimToIslandWindow.SetIslandManager(this);
			_swimToIslandWindow.SetParameters(_checkConditions.GetCost(_model.Index));
			_swimToIslandWindow.SetDescription(_model.GetDescription());

			_swimIsland = _windows.Window<SwimToIslandWindowManager>();
			_swimIsland.Fire();
			
			Debug.Log("Island index = "+_model.Index.GetUid()+ "\n");
		}

		public bool IsNorm()
		{
			// Because && short-circuits, only the first null dependency is logged.
			return CheckObject(_journeyManager, "_journeyManager") &&
			       CheckObject(_playerOnIsland, "_playerOnIsland") &&
			       CheckObject(_gameTimer, "_gameTimer") && CheckObject(_spawing, "_spawing") &&
			       CheckObject(_analytics, "_analytics") && CheckObject(_eventMessage, "_eventMessage") &&
			       CheckObject(_craftBuilding, "_craftBuilding") && CheckObject(_swimWindow, "_swimWindow");
		}

		private bool CheckObject(object obj, string name)
		{
			if (obj != null) return true;
			Debug.LogErrorFormat("[{0}] {1} == null", GetType(), name);
			return false;
		}

		/// <summary>
		/// A time of 0 is passed on unchanged; the swim window later turns it into 7 seconds. The
		/// swim itself starts only inside the shading callback.
		/// </summary>
		public void MovingToIsland(int time = 0)
		{
			if (!IsNorm())
				return;
			
			_playerOnIsland.Fire(true, _model.Index);

			if (_boatView == null && _island != null) _boatView = _island.GetComponentInChildren<BoatView>();
			if (_boatView != null) _boatView.gameObject.SetActive(false);

			D.Plain("[Raft.IslandManager.StartMovingtToIsland] start move!").Red.Log();
			_analytics.Event("travel.click", new Dictionary<string, object> {{"location", _model.GetDescription()}});
			_craftBuilding.Fire(null, () => { }, () => { }, null);
			
			
			_interstitialController.PreloadForIsland();
			
			_shading.ShowShading(() =>
			{
				MoveToIsland(time);
			}, true);
			
		}

		private void MoveToIsland(int time)
		{
			_questManager.InteractionObjectsEnable();
			
			// The journey records the move before the island null check, so it is updated even
			// when nothing is spawned.
			_journeyManager.MoveToIsland(_model.Index);
			
			if(_island == null)
			{
				return;
			}
			EnvironmentModel environmentModel = _island.GetComponentInChildren<EnvironmentModel>();
			_spawing.CreateTrash(_model, environmentModel);
			_spawing.CreateAnimals(_island.transform.position);

			// For an island at (200, 5, 300), the corner is (125, 0, 225) and the boat starts at
			// (115, 5, 215), which is flattened to (115, 0, 215). The corner and the island centre
			// at height 0 are passed to Swim.
			Vector3 corner = new Vector3(_model.Position.x, 0, _model.Position.z) - new Vector3(75f, 0f, 75f);

			// Movement is first synced to the boat's old position and stopped, then moved to the
			// new start point.
			_movement.SetPosition(_boat.transform.position);
			_movement.StopMoving(true);

			_boat.gameObject.SetActive(true);
			_armsDrawer.ShowBoatArms(true);
			_boat.transform.position = _model.Position - new Vector3(85f, 0f, 85f);
			_movement.SetPosition(_boat.transform.position);
			_boat.transform.position = new Vector3(_boat.transform.position.x, 0, _boat.transform.position.z);
			_boat.Swim(corner, new Vector3(_model.Position.x, 0, _model.Position.z), time);

			if (!_isListen)
			{
				_pause.Listen(OnPause);
				_screenState.Listen(OnScreenStateChange);
				_isListen = true;
			}

			// The pause stays on during the swim, and OnPause fires it again whenever something
			// unpauses.
			_pause.Fire(true);

			// Only the swim window's timer uses the 7-second default; Swim has already received
			// the original value.
			if (time == 0)
				time = 7;
			
			_swimWindow.SetTimer(time);

			// The swim window calls EndMove when its timer ends.
			_swimWindow.Listen(EndMove);
			_hudPanelView.Deactivate();
		}

		private void OnShowInterstial()
		{
			_analyticsRaft.OnTutorialEvent("ad.Interstitial.first");
		}

		private void EndMove()
		{
			Debug.Log("EndMove");
			if (_isListen)
			{
				_pause.Unlisten(OnPause);
				_screenState.Unlisten(OnScreenStateChange);
				_isListen = false;
			}

			_swimWindow.gameObject.SetActive(false);
			_shading.ShowShading(EndMoveToIsland, false);
		}

		/// <summary>
		/// Unsubscribes OnPause before unpausing, otherwise OnPause would pause the game again at
		/// once. The guard makes this a no-op when EndMove has already unsubscribed.
		/// </summary>
		private void EndMoveToIsland()
		{
			Debug.Log("EndMove2");

			_hudPanelView.Activate();

			// Island numbers 2 and 3 both add to the "MoveToIsland.AnyFirst" statistic.
			if (_model.Index.GetNumber() == 2 || _model.Index.GetNumber() == 3)
				_statisticsAdd.Fire("MoveToIsland.AnyFirst", 1);	
			
			_boat.Stop();
			
			_armsDrawer.ShowBoatArms(false);
			
			_journeyManager.VisitIsland(_model.Index);
			
			_boat.SetPlayer();
			if (_isListen)
			{
				_pause.Unlisten(OnPause);
				_screenState.Unlisten(OnScreenStateChange);
				_isListen = false;
			}

			_pause.Fire(false);

			_movement.StopMoving(false);
			_boat.gameObject.SetActive(false);

			StartScene();
		}

		/// <summary>
		/// Public, so it can also start the scene without a trip. It needs IslandView from
		/// CreateIsland and stops with an error if that is missing.
		/// </summary>
		public void StartScene()
		{
			if (IslandView == null)
			{
				Debug.LogError("!!! in StartScene IslandView == null");
				return;
			}

			SetPlayerPosition();
			
			EnvironmentModel environmentModel = _island.GetComponentInChildren<EnvironmentModel>();
			_spawing.Create(environmentModel, _model);

			_swimWindow.gameObject.SetActive(false);
			UnityEngine.Object.FindObjectOfType<ExitFromScene>().enabled = true;

			_resSpawing.Create(_model, environmentModel);
			_resSpawing.CreateResFromObjectsOnScene(_model.Index.GetUid(), _island.transform.position);
			_spawing.CreateResources(_model, environmentModel);

			// _save runs after InMoving is cleared.
			_model.InMoving = false;

			_save();
			_analyticsRaft.OnIslandStart();
			// Archipelago 1, island 2 gives "island.arrived.1_2".
			string islandKey = "" + _model.Index.Archipelago + "_" + _model.Index.Island;
			_statisticsAdd.Fire("island.arrived." + islandKey, 1);
			
			// Fires only when the visited island count equals 1.
			if (_analyticsRaft.GetVisitedIslands() == 1)
			{
				_statisticsAdd.Fire("traveler.set.show", 1);
			}
		}

		/// <summary>
		/// The player looks at the island's View transform when one is set; otherwise the player
		/// looks at the island centre at height 0.
		/// </summary>
		private void SetPlayerPosition()
		{
			IslandPoints islandPoints = IslandView.Island;
			Vector3 playerPosition = islandPoints.PlayerSpawn.position;
			Transform viewObject = islandPoints.View;
			Vector3 viewPosition = viewObject == null
				? new Vector3(_island.transform.position.x, 0, _island.transform.position.z)
				: viewObject.position;
			_movement.SetPositionAndLookAt(playerPosition, viewPosition, .5f);
		}
		
		/// <summary>
		/// On Pause, a visible swim window and the boat are paused and the window is hidden. On
		/// Play, a hidden window is shown and both resume. The second check never matches after the
		/// first has run, because it needs Play.
		/// </summary>
		private void OnScreenStateChange(ScreenState obj)
		{
			if (_swimWindow.gameObject.activeSelf == true && obj == ScreenState.Pause)
			{
				_swimWindow.Pause();
				_boat.Pause();
				_swimWindow.gameObject.SetActive(false);
			}

			if (!_swimWindow.gameObject.activeSelf && obj == ScreenState.Play)
			{
				_swimWindow.gameObject.SetActive(true);
				_boat.Resume();
				_swimWindow.Resume();
			}
		}
		
		private void OnPause(bool pauseState)
		{
			if (!pauseState) 
				_pause.Fire(true);
		}
		
		/// <summary>
		/// Unlike SetMarker, this leaves Hide unchanged when the journey has no entry for the
		/// island.
		/// </summary>
		public void UpdateMarker()
		{
			PlaceIndex availableByte = _journeyManager.GetAvailableIsland(_model.Index);
			if (_marker != null && availableByte != null)
				_marker.Hide = !availableByte.Open;
		}

		private Marker _boatMarker;
		private OpenSignal<Survival.Windows.BackToRaftPopupManager> _openSignal;
		private bool _questWithNameExitFromIsland = false;
		
		/// <summary>
		/// Needs _boatView to be set. The marker sits 1 unit above the boat, and the popup signal
		/// stored here is what ActionOnMarker fires.
		/// </summary>
		public void CreateBoatMarker()
		{
			Debug.Log("create boat marker, tutor done= " + TutorDone());
			_boatMarker = new  Marker(
				"Boat" + _boatView.gameObject.GetInstanceID(),
				"boat",
				_boatView.gameObject.transform.position + Vector3.up * 1,
				7.5f,
				true,
				false,
				false,
				ActionOnMarker
			);
			
			_boatMarker.SupportUid = "ReturnRaft";

			_listenMarker.Fire(_boatMarker);
			_openSignal = _windows.Window<Survival.Windows.BackToRaftPopupManager>();
		}
		
		public void DestroyMarkers()
		{
			if (_boatMarker != null) 
				_unlistenMarker.Fire(_boatMarker);
			if (_marker != null)
				_unlistenMarker.Fire(_marker);
		}

		/// <summary>
		/// Always resets replace mode, but opens the back-to-raft popup only when the tutorial is
		/// done or _questWithNameExitFromIsland is true.
		/// </summary>
		private void ActionOnMarker()
		{
			Debug.Log("Click me " + TutorDone() + "," + _questWithNameExitFromIsland);
			_replaceSignals.ResetReplace.Fire();
				
			if (TutorDone() || _questWithNameExitFromIsland)
				_openSignal.Fire();
		}
		
		private bool TutorDone()
		{
			return EventQuestStarter.TutorialDone;
		}

		public IslandModel GetModel()
		{
			return _model;
		}
	}
}
