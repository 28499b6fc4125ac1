/*
 * Keeps the player's map position (state, anchor, island) in a PlayerPosition that is loaded
 * lazily from the data service and saved after each change. Every state change goes through the
 * Position setter, which also pushes the value into an Observable registered with ObserverManager.
 * Standing at an anchor asks IslandsGenerator to create that anchor's islands, and building a
 * "Radar" sets the static IsIslandVisible flag and recreates them.
 */
using Acme.Cloud.DataService.Interfaces;
using Observer;
using Observer.Models;
using Survival.GlobalMap.Data;
using Survival.Islands;
using Installers;
using LoadLevelManager.Signals;
using Quests.Signals;
using UnityEngine;
using Zenject;
using Index = Survival.Islands.Data.Index;

namespace Survival.GlobalMap
{

	/// <summary>
	///  Вычисляет и сохраняет текущее положение игрока
	/// </summary>
	public class PlayerPositionManager
	{
		private string _saveKey;
		private PlayerPosition _playerPosition;

		private readonly IDataService _dataService;
		private readonly IslandsGenerator _islandsGenerator;
		private readonly ConstructionCreate _constructionCreate;
		private readonly UnloadLevel _unloadLevel;
		private readonly QuestSignals _questSignals;


		private Observable<Position> _positionObserver = new Observable<Position>("PlayerPosition", true);


		public PlayerPositionManager(IDataService dataService, IslandsGenerator islandsGenerator, ObserverManager observerManager,
			ConstructionCreate constructionCreate, UnloadLevel unloadLevel)
		{
			_dataService = dataService;
			_islandsGenerator = islandsGenerator;

			_saveKey = Models.SettingsPrefs.GetKey("PlayerPositionManager");

			observerManager.RegisterObservable(ref _positionObserver);

			_constructionCreate = constructionCreate;
			_constructionCreate.Listen(CheckRadar);
			
			_unloadLevel = unloadLevel;
			_unloadLevel.Listen(Unlisten);

			// The flag is static, so each new manager resets it to false until a Radar is built
			// again.
			IsIslandVisible = false;
		}
		
		public static bool IsIslandVisible { get; private set; }


		public PlayerPosition PlayerPosition
		{
			get
			{
				// First access loads from storage; Load assigns _playerPosition before calling
				// StandToAnchor, so the getter does not re-enter Load.
				if (_playerPosition == null)
				{
					Load();
				}

				return _playerPosition;
			}
			set { _playerPosition = value; }
		}



		private Position Position
		{
			get => _positionObserver.Value;

			set
			{
				// The write is skipped only when both the stored state and the observable already
				// hold the value, so a mismatch between them is repaired by setting the same state
				// again.
				if (PlayerPosition.State == value && _positionObserver.Value == value)
				{
					return;
				}

				_positionObserver.SetValue(value);
				PlayerPosition.State = value;
			}
		}


		private void Unlisten()
		{
			_constructionCreate.Unlisten(CheckRadar);
			_unloadLevel.Unlisten(Unlisten);
		}


		private void Save()
		{
			_dataService.SetObject(_saveKey,_playerPosition);
		}

		public void Load()
		{
			if (_dataService.Has(_saveKey))
			{
				_playerPosition = _dataService.GetObject<PlayerPosition>(_saveKey);
				
				// Anchor 0 is skipped; for other anchors StandToAnchor saves again and recreates
				// the anchor's islands.
				if (_playerPosition.State == Position.Anchor && _playerPosition.Anchor!=0)
				{
					StandToAnchor(_playerPosition.Anchor);
				}
			}
			else
			{
				Clear();
			} 
			
			// Syncs the observable with the loaded or freshly cleared state.
			Position = PlayerPosition.State;
 
		}


		public void Clear()
		{
			PlayerPosition = new PlayerPosition();
			Save();
		}

		private void CheckRadar(string building)
		{
			if (building!="Radar")
			{
				return;
			}

			IsIslandVisible = true;
			// Recreates the current anchor's islands after the flag has been set.
			if (PlayerPosition.State == Data.Position.Anchor)
				StandToAnchor(PlayerPosition.Anchor);
			Save();
		}
		
		public void StandToAnchor(int anchor)
		{
			PlayerPosition.Anchor = anchor;
			Position = Data.Position.Anchor;
			Save();
			_islandsGenerator.CreateIslandsForAnchor(anchor);
		}
		
		public void MoveToIsland(Index island)
		{
			PlayerPosition.Island = island;
			Position = Data.Position.ToIsland;
			Save();
		}
		
		public void VisitIsland(Index island)
		{
			PlayerPosition.Island = island;
			Position = Data.Position.Island;
			Save();
		}
		
		public bool InTrip()
		{
			return Position == Data.Position.ToAnchor;
		}

		public Position GetState()
		{
			return Position;
		}
		
		public int GetAnchor()
		{
			return PlayerPosition.Anchor;
		}

		public void StartTrip()
		{
			Position = Data.Position.ToAnchor;
			Save();
		}

		public void BackToRaft()
		{
			Position = Data.Position.Anchor;
			Save();
		}
	}
}
