/*
 * Coordinates travel on the global map. At Zenject initialization it loads the player's position
 * and place records. It opens regions and the anchors next to them, starts anchor trips and island
 * visits, and reports where the player is. Persistent state lives in the position, places and trip
 * managers, while the island catalog and anchor trip graph only answer lookups. Opening a region
 * writes the places record back through the places manager.
 */
using System;
using System.Collections.Generic;
using Survival.GlobalMap.Data;
using Survival.Islands;
using Island = Survival.Islands.Data.Index;
using Survival.Controllers;
using Survival.Islands.Data;
using UnityEngine;
using Zenject;

namespace Survival.GlobalMap
{
	public class JourneyManager : IInitializable
	{
		private readonly AnchorsTrip _anchorsTrip;
		private readonly IslandsSystem _islandsSystem;
		private readonly PlayerPositionManager _playerPositionManager;
        private readonly AvailablePlacesManager _availablePlacesManager;
		private readonly TripManager _tripManager;
		private readonly IslandsGenerator _islandsGenerator;
		private readonly PlayerManager _playerManager;


		public JourneyManager(
			AnchorsTrip anchorsTrip, IslandsSystem islandsSystem, 
			PlayerPositionManager playerPositionManager, 
			AvailablePlacesManager availablePlacesManager,
			TripManager tripManager, IslandsGenerator islandsGenerator, PlayerManager playerManager)
		{
			_anchorsTrip = anchorsTrip;
			_islandsSystem = islandsSystem;
			_playerPositionManager = playerPositionManager;
			_availablePlacesManager = availablePlacesManager;
			_tripManager = tripManager;
			_islandsGenerator = islandsGenerator;
			_playerManager = playerManager;
		}

		public void Initialize()
		{
			Load();
		}

		public void Load()
		{
			// Must run before the respawn branch, which reads the loaded anchor.
			_playerPositionManager.Load();
			_availablePlacesManager.Load();

			var playerJson = _playerManager.GetPlayerJson();
			
			// After a one-way respawn, the trip manager runs AfterDie instead of loading, and the
			// player is placed on the stored anchor. Any other respawn type loads the trip
			// normally.
			if (playerJson.RespawnType == global::Save.RespawnType.OneWay)
			{
				_tripManager.AfterDie();
				_playerPositionManager.StandToAnchor(_playerPositionManager.GetAnchor());
			}
			else
			{
				_tripManager.Load();
			}
		}

		public List<int> GetOpenRegions()
		{
			return _availablePlacesManager.Places.GetOpenRegions();
		}

		public void SetRegionOpen(int region)
		{
			// Only a region that already has a record is unlocked; an unknown id is ignored.
			_availablePlacesManager.Places.SetRegionOpen(region);
			
            var anchors = _islandsSystem.GetAnchorsFromRegion(region);
			foreach (var anchor in anchors)
			{
				var step = _anchorsTrip.GetNextAnchors(anchor);
				foreach (var point in step)
				{
					var find = _availablePlacesManager.Places.GetAnchor(point);
					// An anchor of this region is added open when one of its next anchors is
					// already recorded, open or closed, and it has no record yet. An anchor that
					// already has a closed record is left as it is.
					if(find != null && _availablePlacesManager.Places.GetAnchor(anchor) == null )
					{
						var openAnchor = new PlaceInt(anchor, true);
						_availablePlacesManager.Places.AddAnchor(openAnchor);
					}
					
					// Each neighbour's region is recorded as closed if it is not known yet.
					// Example: opening region 2, whose anchor 4 leads to anchor 7 in region 3,
					// adds region 3 closed. A neighbour missing from the catalog maps to region 0.
					var nextRegion = _islandsSystem.GetRegion(point);
					var openRegion = _availablePlacesManager.Places.GetRegion(nextRegion);
					if (openRegion == null)
					{
						var region1 = new PlaceInt(nextRegion, false);
						_availablePlacesManager.Places.AddRegion(region1);
					}
				}
			}
			// Saves once, after all additions.
			_availablePlacesManager.Save();
		}

		public void TryVisitIsland(Island island)
		{
			// Closed or unknown islands are dropped silently; only open ones reach the generator.
			if (!_availablePlacesManager.IslandIsOpen(island))
			{
				return;
			}
			_islandsGenerator.StartIsland(island);
		}

		public bool IsIslandAvailable(Island island)
		{
			return _availablePlacesManager.IslandIsOpen(island);
		}

		public void MoveToIsland(Island island)
		{
			_playerPositionManager.MoveToIsland(island);
		}

		public void VisitIsland(Island island)
		{
			// The places record counts the visit only if the island is open; the position manager
			// is updated either way.
			_availablePlacesManager.VisitIsland(island);
			_playerPositionManager.VisitIsland(island);
		}
		
		public void MoveToAnchor(int anchor)
		{
			if (_playerPositionManager.GetState() != Position.Anchor)
			{
				// A wrong state is only logged, and the trip still starts from the stored anchor.
				Debug.LogErrorFormat("[{0}] current Player Position State != anchor", GetType());
			}
			_tripManager.StartTrip(_playerPositionManager.GetAnchor(),anchor);
		}

		public void BoostTrip()
		{
			_tripManager.Boost();
		}
		public Position GetPlayerPosition()
		{
			return _playerPositionManager.GetState();
		}

		public TripModel GetCurrentAnchor()
		{
			// During a trip the model comes from the trip manager; otherwise it is built for the
			// anchor the player stands on.
			if (_playerPositionManager.InTrip())
			{
				return _tripManager.GetCurrentProgress();
			}
			var anchor = _playerPositionManager.GetAnchor();
			return new TripModel(anchor);
		}

		public int GetTripRemainingTime()
		{
			return  _tripManager.GetRemainingTime();
		}

		public int GetAnchorTripTime(int toAnchor)
		{
			// The End of the current model is used as the starting anchor.
			return _anchorsTrip.GetTime(GetCurrentAnchor().End, toAnchor);
			
		}
		
		public List<int> GetAvailableAnchors()
		{
			return _availablePlacesManager.Places.GetAvailableAnchors();
		}

		public List<int> GetVisitedAnchors()
		{
			return _availablePlacesManager.Places.GetVisitedAnchors();
		}
		
		public Data.PlaceIndex GetAvailableIsland(Index index)
		{
			return _availablePlacesManager.Places.GetIsland(index);
		}
		
		public void Clear()
		{
			// Resets places, position and trip; the island catalog is untouched.
			_availablePlacesManager.Clear();
			_playerPositionManager.Clear();
			_tripManager.Clear();
		}
	}
}
