/*
 * Keeps one StationInstance per placed station component and opens the matching window when a
 * station is tapped or opened by name. InitializeStation builds each instance's containers and
 * entries from its settings, with keys made unique by the component Uid. In the "Game" scene it
 * also adds a map marker and applies storage or canopy effects, and it undoes them when the
 * component is disposed. Signal handlers set the shark-attack, replace, pause, swimming and
 * activity flags, and OnOpen checks these before opening a station. While a shark attack lasts,
 * its duration is added to every station's timers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Containers.Controllers;
using static Containers.Models.Storage;
using Construct.Replace.Signals;
using Markers.Models;
using Markers.Signals;
using Other;
using Survival.Components;
using Survival.Models;
using Survival.Scales;
using Survival.Signals;
using Survival.Windows;
using Survival.Scales.Interfaces;
using LocalPushNotification.StationPush;
using LoadLevelManager.Signals;
using Statistics.Signals;
using InteractableInterface.Signals;
using Observer;
using Observer.Interfaces;
using UnityEngine.SceneManagement;
using UnityEngine;

namespace Survival.Controllers {
	public class StationManager {
		/// <summary>
		/// Fetches the open signals for the three windows a station can show: the backpack (keyed
		/// by station kind), the upgradable craft window and the lottery window.
		/// </summary>
		public class Transitions {
			public readonly OpenSignal<BackpackManager, string> Backpack;
			public readonly OpenSignal<CraftUpgradableManager, CraftUpgradableManager.Data> Craft;
			public readonly OpenSignal<LotteryBoxWindowManager> Lottery;

			public Transitions(WindowsController windows) {
				Backpack = windows.Window<BackpackManager, string>();
				Craft = windows.Window<CraftUpgradableManager, CraftUpgradableManager.Data>();
				Lottery = windows.Window<LotteryBoxWindowManager>();
			}
		}

		private readonly Stations _stations;
		private readonly ContainersFactory _factory;
		private readonly Transitions _transitions;
		private readonly AnalyticsManager _analitics;
		private readonly ScreenStateChange _screenState;
		private readonly BackpackClose _backpackClose;
		private readonly ListenMarker _listenMarker;
		private readonly UnlistenMarker _unlistenMarker;
		private readonly CollectItems _collectItems;
		private readonly StatisticsAdd _statisticsAdd;
		private readonly UpdateInterfaceTree _updateInterfaceTree;
		private readonly ObserverManager _observerManager;
		private readonly ProcessesManager _processesManager;
		private readonly EventMessage _eventMessage;
		private readonly Pause _pause;
		private readonly AddItem _addItem;
		private readonly UnloadLevel _unloadLevel;
		private readonly SharkAttacked _sharkAttacked;
		private readonly ReplaceSignals _replaceSignals;
		private readonly HealthRegenerationSettings _healthRegenerationSettings;
		private readonly PlayerStatus _playerStatus;
		private readonly StatusesSettings _statuses;
		private readonly ICharacteristicManager _characteristicsManager;

		/// <summary>
		/// Holds every initialized station. InitializeStation adds to it and OnDestroyStation
		/// removes from it; lookups by Uid or Name take the first match.
		/// </summary>
		private readonly List<StationInstance> _instances = new List<StationInstance>();

		private DateTime _openTime;
		private bool _isSwim;
		/// <summary>
		/// The "UseActivity" observer is fetched once in the constructor; while its value is true,
		/// OnOpen opens nothing.
		/// </summary>
		private readonly IObserverLite<bool> _isUseActivity;
		private bool _isPause;
		private bool _isSharkAttacked;
		/// <summary>
		/// Holds the start tick while an attack lasts, then briefly the elapsed ticks; 0 means no
		/// attack is being timed.
		/// </summary>
		private long _attackTime;
		private bool _isReplace;

		/// <summary>
		/// Markers grouped by station name; the order within each list sets the numeric suffix of
		/// each marker's SupportUid.
		/// </summary>
		private DictionaryList<string, Marker> _stationMarkers = new DictionaryList<string, Marker>();
		/// <summary>
		/// Maps a station name to the Uid of its status storage or canopy instance, so a later
		/// station with the same name replaces the earlier entry.
		/// </summary>
		private Dictionary<string, string> _statusStations = new Dictionary<string, string>();

		public StationManager(
			Stations stations,
			ContainersFactory factory,
			OpenStation open,
			Transitions transitions,
			AnalyticsManager analitics,
			ScreenStateChange screenState,
			BackpackClose backpackClose,
			ListenMarker listenMarker,
			UnlistenMarker unlistenMarker,
			Swimming onSwimming,
			CollectItems collectItems,
			StatisticsAdd statisticsAdd,
			UpdateInterfaceTree updateInterfaceTree,
			ObserverManager observerManager,
			ProcessesManager processesManager,
			EventMessage eventMessage,
			Pause pause,
			AddItem addItem,
			UnloadLevel unloadLevel,
			PlayerStatus playerStatus,
			SharkAttacked sharkAttacked,
			ReplaceSignals replaceSignals,
			HealthRegenerationSettings healthRegenerationSettings,
			StatusesSettings statuses,
			ICharacteristicManager characteristicsManager
		) {
			_stations = stations;
			_factory = factory;
			_transitions = transitions;
			_analitics = analitics;
			_screenState = screenState;
			_backpackClose = backpackClose;
			_listenMarker = listenMarker;
			_unlistenMarker = unlistenMarker;
			_collectItems = collectItems;
			_statisticsAdd = statisticsAdd;
			_updateInterfaceTree = updateInterfaceTree;
			_observerManager = observerManager;
			_processesManager = processesManager;
			_eventMessage = eventMessage;
			_pause = pause;
			_addItem = addItem;
			_unloadLevel = unloadLevel;
			_sharkAttacked = sharkAttacked;
			_replaceSignals = replaceSignals;
			_healthRegenerationSettings = healthRegenerationSettings;
			_playerStatus = playerStatus;
			_characteristicsManager = characteristicsManager;
			_statuses = statuses;

			open.Listen(OnOpen);
			replaceSignals.InitReplace.Listen(OnInit);
			replaceSignals.CraftBuilding.Listen(OnInit);
			replaceSignals.ResetReplace.Listen(OnReset);
			_backpackClose.Listen(OnClose);
			_isUseActivity = _observerManager.GetObserver<bool>("UseActivity");
			onSwimming.Listen(p => { _isSwim = p; });
			_pause.Listen(OnPause);
			_sharkAttacked.Listen(OnSharkAttacked);
			_unloadLevel.Listen(UnLoadLevel);
		}

		public StationInstance Current { get; private set; }

		/// <summary>
		/// When the attack ends, the elapsed ticks go to AddTime on each instance, so station
		/// timers are moved on by the attack's length. For example, a start at tick 1,000 and an
		/// end at tick 51,000 give AddTime(50,000). The zero check skips an end signal that has no
		/// recorded start.
		/// </summary>
		private void OnSharkAttacked(bool isAttack) {
			_isSharkAttacked = isAttack;
			if (isAttack) {
				_attackTime = DateTime.Now.Ticks;
			}
			else {
				if (_attackTime != 0L) {
					_attackTime = DateTime.Now.Ticks - _attackTime;
					foreach (var stationInstance in _instances) {
						stationInstance.AddTime(_attackTime);
					}

					_attackTime = 0L;
				}
			}
		}

		private void OnInit() {
			_isReplace = true;
		}

		private void OnReset() {
			_isReplace = false;
		}

		/// <summary>
		/// Scans each station's cells in order and keeps only the first cell with remaining time
		/// above zero, so each station gives at most one entry and stations with no running cell
		/// are left out.
		/// </summary>
		public List<StationPushListener.StationWithTime> GetStationTimes() {
			var stations = new List<StationPushListener.StationWithTime>();
			foreach (var item in _instances) {
				for (var i = 0; i < item.GetAmountCells(); i++) {
					var station = new StationPushListener.StationWithTime(item.Name, item.GetRemainingTimeInSeconds(i));
					station.Receipt = item.GetItemInOutput(i);
					if (item.GetRemainingTimeInSeconds(i) > 0L) {
						stations.Add(station);
						break;
					}
				}
			}

			return stations;
		}

		private void UnLoadLevel() {
			foreach (var instance in _instances) {
				instance.Unlisten();
			}

			_pause.Unlisten(OnPause);
			_sharkAttacked.Unlisten(OnSharkAttacked);
			_backpackClose.Unlisten(OnClose);
			_replaceSignals.InitReplace.Unlisten(OnInit);
			_replaceSignals.CraftBuilding.Unlisten(OnInit);
			_replaceSignals.ResetReplace.Unlisten(OnReset);
			_unloadLevel.Unlisten(UnLoadLevel);
		}

		private void OnClose() {
		}

		/// <summary>
		/// The container and entry keys get the component Uid appended, so two copies of the same
		/// station type keep separate storage and timers.
		/// </summary>
		public void InitializeStation(UIStationComponent component) {
			var settings = _stations.Find(component.Station);

			var storages = settings.Containers.Select(c => _factory.Container(c.Uid + component.Uid, c.Size)).ToArray();
			var entries = settings.Entries.Select(e => _factory.Entry(e.Key + component.Uid, e)).ToArray();
			// Resets a loaded "Cell" entry from -1 to its settings value when the settings value
			// is not -1; for example, a settings value of 0 and a stored -1 give 0. Entries and
			// settings.Entries line up by index because Select keeps order.
			for (var i = 0; i < entries.Length; i++) {
				if (entries[i].Key.Contains("Cell") && entries[i].Value == -1L && settings.Entries[i].Value != -1L) {
					entries[i].Value = settings.Entries[i].Value;
				}
			}

			var instance = new StationInstance(
				component.Uid,
				settings,
				storages,
				entries,
				_analitics,
				_collectItems,
				_statisticsAdd,
				_processesManager,
				_addItem
			);

			_instances.Add(instance);

			// Outside the "Game" scene the instance is registered with no marker, no status or
			// canopy effect and no Disposed handler.
			if (SceneManager.GetActiveScene().name != "Game") {
				return;
			}

			// The marker Uid Name+Uid is what Replace searches for. Tapping the marker goes
			// through OnOpen, so the same blocking checks apply.
			var marker = new StationMarker(
				instance.Name + instance.Uid,
				component.Icon,
				component.transform.position + Vector3.up,
				4f,
				true,
				false,
				false,
				() => { OnOpen(component); },
				instance
			) { NewRomb = "Romb" };
			if (settings.Kind.Equals("StationBonfire") || settings.Kind.Equals("StationUpgradable") ||
				settings.Kind.Equals("LotteryBox")) {
				marker.MarkerType = Marker.Type.Bubble;
			}

			// SupportUid is computed before the marker is added to _stationMarkers, so the new
			// marker gets the next suffix.
			marker.SupportUid = SetSupportName(instance.Name);
			_listenMarker.Fire(marker);
			_stationMarkers.Add(instance.Name, marker);

			CheckStatusStorage(instance, entries, true);
			CheckCanopy(instance, entries, true);
			// On disposal the marker is dropped and the remaining markers renumbered, running
			// processes are removed, and then the storage or canopy effects are reversed and the
			// instance and its containers are discarded.
			component.Disposed += () => {
				_stationMarkers.Remove(instance.Name, marker);
				UpdateMarkerName();
				_unlistenMarker.Fire(marker);
				RemoveProcesses(entries);
				OnDestroyStation(instance, entries);
			};
		}

		/// <summary>
		/// Pairs the Timestamp and Duration entries by their order among the filtered entries, so
		/// there must be at least as many timestamps as durations. Remaining ticks are the duration
		/// minus the elapsed time, truncated to whole seconds. For example, a 600 s duration
		/// started 200 s ago gives RemoveProcessByTime(400). A zero timestamp means the process was
		/// not started.
		/// </summary>
		private void RemoveProcesses(LongEntry[] data) {
			var timestamps = data.Where(d => d.Key.Contains("Timestamp")).ToArray();
			var durations = data.Where(d => d.Key.Contains("Duration")).ToArray();
			for (var i = 0; i < durations.Length; i++) {
				if (timestamps[i].Value == 0L) {
					continue;
				}

				var remainig = durations[i].Value -
				               (DateTime.Now.Ticks - timestamps[i].Value);
				_processesManager.RemoveProcessByTime(remainig / TimeSpan.TicksPerSecond);
				D.Plain(new object[] {"i = ", i, ", Timestamp = ", timestamps[i].Value, ", Duration = ", durations[i].Value}
				    )
				    .Green.Log();
			}
		}

		/// <summary>
		/// Acts only for kind "StatusStorage" and needs a "Level" entry, or First throws. On add it
		/// raises the max limit of Hunger (FoodStorage) or Thirst (WaterStorage) by 20*(level+1),
		/// and on removal it lowers it by the same amount; level 2 gives +60, then -60. Other names
		/// are registered but change no characteristic.
		/// </summary>
		private void CheckStatusStorage(StationInstance instance, LongEntry[] data, bool isAdd) {
			if (instance.Kind.Equals("StatusStorage")) {
				var level = (int) data.First(l => l.Key.Equals("Level")).Value;
				int valueStatus;
				if (isAdd) {
					valueStatus = 20 * (level + 1);
					_statusStations[instance.Name] = instance.Uid;
				}
				else {
					valueStatus = -20 * (level + 1);
					_statusStations.Remove(instance.Name);
				}

				var dataLimit = new ChangesData(global::Survival.Scales.DataBase.EffectType.maxLimit, valueStatus, 0, string.Empty);
				if (instance.Name.Equals("FoodStorage")) {
					_characteristicsManager.Change("Hunger", dataLimit);
				}
				else if (instance.Name.Equals("WaterStorage")) {
					_characteristicsManager.Change("Thirst", dataLimit);
				}
			}
		}

		/// <summary>
		/// Matches on Name rather than Kind. Regeneration is overwritten, not summed, so the most
		/// recently added or removed canopy sets the value, and removal uses the level -1 value.
		/// </summary>
		private void CheckCanopy(StationInstance instance, LongEntry[] data, bool isAdd) {
			if (instance.Name.Equals("Canopy")) {
				var level = (int) data.First(l => l.Key.Equals("Level")).Value;
				if (isAdd) {
					_playerStatus.Health.Regenerate = _healthRegenerationSettings.GetAmountRegeneration(level);
					_statusStations[instance.Name] = instance.Uid;
				}
				else {
					_playerStatus.Health.Regenerate = _healthRegenerationSettings.GetAmountRegeneration(-1);
					_statusStations.Remove(instance.Name);
				}
			}
		}

		/// <summary>
		/// The suffix is the group's count plus one, or 1 for a new name; with two "Furnace"
		/// markers the next is "Furnace3".
		/// </summary>
		private string SetSupportName(string name) {
			return _stationMarkers.ContainsKey(name) ? name + (_stationMarkers[name].Count + 1) : name+"1";
		}

		/// <summary>
		/// Renumbers each group from 1 so suffixes stay consecutive after a removal; dropping
		/// Furnace2 of three turns the old Furnace3 into Furnace2.
		/// </summary>
		private void UpdateMarkerName() {
			foreach (var item in _stationMarkers) {
				var index = 1;
				foreach (var itemMarker in item.Value) {
					itemMarker.SupportUid = item.Key + index.ToString();
					index++;
				}
			}

			_updateInterfaceTree.Fire();
		}

		/// <summary>
		/// A shark attack gives an alert message; replace mode, an active activity and swimming
		/// block the open silently.
		/// </summary>
		private void OnOpen(UIStationComponent component) {
			if (component == null) {
				return;
			}

			if (_isSharkAttacked) {
				_eventMessage.Fire("SharkAttack", EventMessageType.Alert);
				return;
			}

			if (_isReplace) {
				return;
			}

			if (_isUseActivity.Value || _isSwim) {
				return;
			}

			OpenUid(component.Uid);
		}

		private void OpenUid(string uid) {
			if (string.IsNullOrEmpty(uid)) {
				return;
			}

			var station = _instances.Find(x => x.Uid == uid);
			OpenInstance(station);
		}

		/// <summary>
		/// Current is set before the window signal fires. Kind picks the window, and the recipe is
		/// passed only to the craft window, whose StationUid field gets the station kind.
		/// </summary>
		private void OpenInstance(StationInstance station, string recipe = null) {
			if (station == null) {
				return;
			}

			_openTime = DateTime.Now;
			_screenState.Fire(ScreenState.Station);
			Current = station;

			if (station.Kind.Equals("StationUpgradable")) {
				_transitions.Craft.Fire(new CraftUpgradableManager.Data {StationUid = station.Kind, Recept = recipe});
			}
			else if (station.Kind.Equals("LotteryBox")) {
				_transitions.Lottery.Fire();
			}
			else {
				_transitions.Backpack.Fire(station.Kind);
			}
		}

		/// <summary>
		/// Opens by station name, taking the first match, and skips OnOpen's shark, replace,
		/// activity and swimming checks.
		/// </summary>
		public void Open(string station, string recipe) {
			if (string.IsNullOrEmpty(station)) {
				return;
			}

			var stationInstance = _instances.Find(x => x.Name == station);
			OpenInstance(stationInstance, recipe);
		}

		public List<StationInstance> FindStations(string station) {
			return _instances.FindAll(x => x.Name == station);
		}

		public StationInstance FindStation(string station) {
			return _instances.Find(x => x.Name == station);
		}

		/// <summary>
		/// Returns the internal list itself, so changes made by callers alter the manager's
		/// registry.
		/// </summary>
		public List<StationInstance> GetAllStations() {
			return _instances;
		}

		/// <summary>
		/// Effects are reversed before removal, while the entries still give the level. Every
		/// instance sharing the Uid is removed, along with its input and output containers.
		/// </summary>
		private void OnDestroyStation(StationInstance instance, LongEntry[] data) {
			CheckStatusStorage(instance, data, false);
			CheckCanopy(instance, data, false);

			_instances.RemoveAll(f => f.Uid == instance.Uid);
			if (instance.StorageInput != null) {
				_factory.RemoveContainer(instance.StorageInput.Uid);
			}

			if (instance.StorageOutput != null) {
				_factory.RemoveContainer(instance.StorageOutput.Uid);
			}
		}

		public StationInstance FindInstance(string uid) {
			return _instances.Find(instance => instance.Uid == uid);
		}

		/// <summary>
		/// Leaves Current unchanged when the name is not registered, and sets it to null if the
		/// registered Uid no longer matches an instance.
		/// </summary>
		public void SetStatusStorage(string name) {
			if (_statusStations.TryGetValue(name, out var uid)) {
				Current = FindInstance(uid);
			}
		}

		public StationInstance FindStatusStorage(string name) {
			if (_statusStations.ContainsKey(name)) {
				var uid = _statusStations[name];
				return FindInstance(uid);
			}

			return null;
		}

		private void OnPause(bool isPause) {
			_isPause = isPause;
		}

		/// <summary>
		/// Moves the marker of an existing station to one unit above the component's new position,
		/// finding it by station name and then by the marker Uid Name+Uid.
		/// </summary>
		public void Replace(UIStationComponent component) {
			var currentInstance = _instances.FirstOrDefault(s => s.Uid == component.Uid);
			if (currentInstance == null) {
				Debug.LogError($"[StationManager] Instance is null for component {component.Uid}");
				return;
			}

			var marker = _stationMarkers[currentInstance.Name].FirstOrDefault(m => m.Uid == currentInstance.Name + currentInstance.Uid);
			if (marker == null) {
				Debug.LogError($"[StationManager] Marker is null for station {currentInstance.Name}");
				return;
			}

			marker.Position = component.transform.position + Vector3.up;
		}
	}
}
