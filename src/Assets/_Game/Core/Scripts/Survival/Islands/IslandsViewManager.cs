/*
 * Hides the current island's map sprite and the raft objects while the player is on or heading to
 * an island, and shows them again when the player leaves. It listens to the "PlayerPosition"
 * observer and acts only when the on-island state flips, so repeated updates of the same kind do
 * nothing.
 */
using Observer;
using Survival.GlobalMap;
using Survival.GlobalMap.Data;
using Survival.Islands.View;
using UnityEngine;

namespace Survival.Islands
{
	public class IslandsViewManager
	{
		private PlayerPositionManager _playerPositionManager;
		private IslandsGenerator _islandsGenerator;
		private GameObject _construction, _spawnZone;
		/// <summary>
		/// Starts false, so a first update that is not an island position is ignored.
		/// </summary>
		private bool _onIsland;

		public IslandsViewManager(ObserverManager observerManager, PlayerPositionManager playerPositionManager,
			IslandsGenerator islandsGenerator)
		{
			_playerPositionManager = playerPositionManager;
			_islandsGenerator = islandsGenerator;
			observerManager.GetObserver<Position>("PlayerPosition").Update += ChangePlayerPosition;
		}

		private void ChangePlayerPosition(Position position)
		{
			// Island and ToIsland both count as being on the island.
			if (position == Position.Island || position == Position.ToIsland)
			{
				if (_onIsland) return;
				_onIsland = true;
			}
			else
			{
				if (!_onIsland) return;
				_onIsland = false;
			}

			Island();
			Raft(_onIsland);
		}

		private void Island()
		{
			Data.Index island = _playerPositionManager.PlayerPosition.Island;
			// Returns quietly if no generated island matches the player's island index.
			IslandManager manager = _islandsGenerator.IslandManagers.Find(i => i.GetModel().Index == island);
			if (manager == null) return;
			IslandView view = manager.IslandView;
			view.SpriteOn(!_onIsland);
		}

		private void Raft(bool onIsland)
		{
			// The objects are looked up by name and cached. GameObject.Find only sees active
			// objects, so the cache is what keeps them reachable after they have been hidden.
			if (_construction == null || _spawnZone == null) InitializeRaft();
			ChangeActive(_construction, !onIsland);
			ChangeActive(_spawnZone, !onIsland);
		}

		private static void ChangeActive(GameObject obj, bool on) {
			if (obj != null) obj.SetActive(on);
		}

		private void InitializeRaft()
		{
			_construction = GameObject.Find("Construction");
			_spawnZone = GameObject.Find("SpawnZone(Clone)");
		}
	}
}
