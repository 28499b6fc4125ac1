/*
 * Holds the IslandManager list for the current anchor and stores its models under SaveKey through
 * IDataService. Initialize does nothing in sandbox mode. Otherwise it loads saved islands for
 * returning players and then resumes an island swim that was in progress. Creating, regenerating
 * or destroying islands saves right away, and so does entering pause. Each manager also gets Save
 * as a callback, so it can trigger a save of the whole list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Signals;
using ModestTree;
using Save;
using Survival.Controllers;
using Survival.GlobalMap.Data;
using Survival.Islands.Data;
using Survival.Islands.View;
using Survival.Models;
using UnityEngine;
using Zenject;

namespace Survival.Islands
{
	public class IslandsGenerator : IInitializable
	{
		/// <summary>
		/// Static and assigned in the constructor, so it is null until the first instance is built,
		/// and it is shared by all instances.
		/// </summary>
		public static string SaveKey;
		private IslandsFabric _fabric;
		private IDataService _dataService;
		private Pause _pause;
		private PlayerManager _player;
		private readonly IslandsSystem _islandsSystem;
		private List<IslandManager> _islandManagers = new List<IslandManager>();
		private bool _stopCreateTutorialIslands;

		public IslandsGenerator(IslandsFabric fabric, IDataService dataService, Pause pause,
			PlayerManager player, IslandsSystem islandsSystem)
		{
			_fabric = fabric;
			_dataService = dataService;
			_pause = pause;
			_player = player;
			_islandsSystem = islandsSystem;
			_pause.Listen(OnPause);
			SaveKey = SettingsPrefs.GetKey("IslandsGenerator");
		}

		/// <summary>
		/// Returns the live list, so callers that change it change this generator's state.
		/// </summary>
		public List<IslandManager> IslandManagers
		{
			get { return _islandManagers; }
		}

		public IslandManager GetTutorialIsland()
		{
			// Returns null if no tutorial island is present.
			return _islandManagers.FirstOrDefault(x => x.GetModel().Index == Index.GetTutorial());
		}

		public void Initialize()
		{
			if (SaveGameManager.SandboxEnabled) return;

			// Loading has to come before the swim check, which only looks at managers that are
			// already in the list.
			if (!_player.IsNewPlayer)
				Load();
			if (!_islandManagers.IsEmpty())
				CheckSwimToIsland();
		}

		/// <summary>
		/// Saves right after clearing, so the stored list becomes empty too.
		/// </summary>
		public void DestroyAllIslands()
		{
			foreach (var manager in _islandManagers)
			{
				manager.DestroyIsland();
			}

			_islandManagers.Clear();
			Resources.UnloadUnusedAssets();
			Save();
		}

		public void CreateIslandsForAnchor(int anchor)
		{
			// When islands are not visible, this returns before anything is destroyed, so the
			// existing islands stay. Otherwise it saves once, after all islands for the anchor are
			// created.
			if (!GlobalMap.PlayerPositionManager.IsIslandVisible) return;

			DestroyAllIslands();
			List<PlaceIndex> islands = _islandsSystem.GetIslandsFromAnchor(anchor);
			foreach (var island in islands)
			{
				CreateIsland(island.Uid);
			}

			Save();
		}

		private void CreateIsland(Index island)
		{
			_islandManagers.Add(_fabric.CreateIsland(island, Save));
		}

		/// <summary>
		/// Replaces the island with a newly generated one that has fresh random enemies and trash.
		/// An unknown index only logs an error.
		/// </summary>
		public void RegenerateIsland(Index island)
		{
			IslandManager manager = _islandManagers.Find(m => m.GetModel().Index == island);

			if (manager == null)
			{
				Debug.LogErrorFormat("[{0}] can't find manager for island {1}", GetType(), island);
				return;
			}

			manager.DestroyIsland();
			_islandManagers.Remove(manager);
			Resources.UnloadUnusedAssets();
			CreateIsland(island);

			Save();
		}

		/// <summary>
		/// Returns false if nothing is saved. Loaded managers are appended without clearing the
		/// list, so the result is true whenever the list is non-empty. A null model throws and
		/// stops the load, and models loaded before it stay added.
		/// </summary>
		public bool Load()
		{
			if (!_dataService.Has(SaveKey))
				return false;
			IslandModels models = _dataService.GetObject<IslandModels>(SaveKey);
			string log = "Load Islands Numbers!!! [archipelagoNumber.islandNumber.timerId]\n";
			foreach (IslandModel item in models.Models)
			{
				if (item == null)
				{
					throw new Exception("[IslandGenerator] in Load() null model");
				}

				item.Index.Initialize();

				Index islandIndex = item.Index;
				List<Survival.Islands.Data.DropContainersForIsland>
					data = item.Containers;
				// Containers are rebuilt from the drop table when the list is null or holds any
				// null Container. An empty list is kept as it is.
				bool needRecreateContainers = data == null;

				if (data == null)
				{
					Debug.LogErrorFormat(
						"[IslandGenerator] Null Containers in model {0}\nisland type = {1}",
						islandIndex.GetUid(), item.IslandType.ToString());
				}
				else if (data.Count != 0)
				{
					int count = data.FindAll(x => x.Container == null).Count;
					if (count > 0)
					{
						needRecreateContainers = true;
						Debug.LogErrorFormat(
							"[IslandGenerator] Null Containers Count = {0} in model {1}\nisland type = {2}",
							count, islandIndex.GetUid(), item.IslandType.ToString());
					}
				}

				if (needRecreateContainers)
				{
					if (item.Containers != null)
						item.Containers.Clear();
					item.Containers = _fabric.CreateContainersFromTable(item);
					Debug.LogErrorFormat(
						"[IslandGenerator] Create new containers on island {0}\nisland type = {2}\nnew containers count = {1}",
						islandIndex.GetUid(), item.Containers.Count, item.IslandType);
				}

				_islandManagers.Add(_fabric.CreateFromModel(item, Save));
				log += " " + islandIndex.GetUid();
			}

			Debug.Log(log);
			return !_islandManagers.IsEmpty();
		}

		/// <summary>
		/// Writes every manager's current model in list order, then flushes the data service.
		/// </summary>
		public void Save()
		{
			IslandModels models = new IslandModels();
			string log = "Save Islands Numbers !!!\n";
			foreach (var manager in _islandManagers)
			{
				log += " " + manager.GetModel().Index.GetUid();
				models.Models.Add(manager.GetModel());
			}

			Debug.Log(log + "\n[archipelagoNumber.islandNumber.timerId]");
			_dataService.SetObject(SaveKey, models);
			_dataService.Save();
		}

		/// <summary>
		/// Saves only when entering pause, not when resuming.
		/// </summary>
		private void OnPause(bool isPause)
		{
			if (isPause)
				Save();
		}

		/// <summary>
		/// Resumes only the first island marked InMoving, calling MovingToIsland with 0.
		/// </summary>
		private void CheckSwimToIsland()
		{
			foreach (IslandManager manager in _islandManagers)
			{
				Survival.Islands.Data.IslandModel model = manager.GetModel();
				if (model.InMoving)
				{
					manager.MovingToIsland(0);
					break;
				}
			}
		}

		/// <summary>
		/// A missing island is created and added but not clicked, and the list is not saved here.
		/// </summary>
		public void StartIsland(Index index)
		{
			IslandManager island = _islandManagers.Find(x => x.GetModel().Index == index);
			if (island == null)
			{
				Debug.LogError("Island not found " + index);
				island = _fabric.CreateIsland(index, Save);
				_islandManagers.Add(island);
				return;
			}

			island.OnIslandClick();
		}

		public void StartIsland(Vector3 position)
		{
			// Unity's Vector3 == allows a tiny tolerance, so the position must match an island's
			// transform almost exactly.
			IslandManager island = _islandManagers.Find(x => x.Island.transform.position == position);
			if (island == null) return;

			island.OnIslandClick();
		}

		public void UpdateMarkers()
		{
			foreach (var island in _islandManagers)
			{
				island.UpdateMarker();
			}
		}

		public void UpdateMarker(Index index)
		{
			IslandManager island = _islandManagers.Find(i => i.GetModel().Index == index);
			if (island == null) return;

			island.UpdateMarker();
		}

		public IslandManager GetIsland(IslandView view)
		{
			return _islandManagers.FirstOrDefault(x => x.IslandView == view);
		}


		/// <summary>
		/// Wrapper holding the model list as the single object stored under SaveKey.
		/// </summary>
		[Serializable]
		public class IslandModels
		{
			public List<IslandModel> Models = new List<IslandModel>();
		}
	}
}
