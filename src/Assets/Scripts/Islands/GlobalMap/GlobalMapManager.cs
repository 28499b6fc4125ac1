/*
 * A facade the map UI calls for journey and region queries and actions. It holds no state and
 * forwards each call to the journey manager. The exceptions are the discoverable and closed region
 * lists, which come from the regions manager. Its only logic is the visited check and turning the
 * discoverable regions into an array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Survival.GlobalMap.Data;
using Island = Survival.Islands.Data.Index;
namespace Survival.GlobalMap 
{
	public class GlobalMapManager
	{
		private readonly JourneyManager _journeyManager;
		private readonly RegionsManager _regionsManager;

		public GlobalMapManager(JourneyManager journeyManager, RegionsManager regionsManager)
		{
			_journeyManager = journeyManager;
			_regionsManager = regionsManager;
		}
		

		public int[] GetAvailableToDiscoverRegions()
		{
			var result = _regionsManager.GetAvailableForDiscover();
			return result.ToArray();
		}

		public List<int> GetOpenRegion()
		{
			return _journeyManager.GetOpenRegions();
		}

		public List<int> GetCloseRegion()
		{
			return _regionsManager.GetCloseRegions();
		}
		
		public List<int> GetAvailableAnchors()
		{
			return _journeyManager.GetAvailableAnchors();
		}

		public List<int> GetVisitedAnchors()
		{
			return _journeyManager.GetVisitedAnchors();
		}
		
		public void SetRegionOpen(int region)
		{
			_journeyManager.SetRegionOpen(region);
		}
		
		public void MoveToAnchor(int anchor)
		{
			_journeyManager.MoveToAnchor(anchor);
		}

		public TripModel GetCurrentAnchor()
		{
			return _journeyManager.GetCurrentAnchor();
		}

		public int GetAnchorTripTime(int toAnchor)
		{
			return _journeyManager.GetAnchorTripTime(toAnchor);
		}
		public void TryVisitIsland(Island island)
		{
			_journeyManager.TryVisitIsland(island);
		}

		public bool IsIslandAvailable(Island island)
		{
			return _journeyManager.IsIslandAvailable(island);
		}

		public bool IsIslandVisited(Island index)
		{
			var island = _journeyManager.GetAvailableIsland(index);
			// An island with no availability record counts as not visited; otherwise one or more
			// recorded visits means visited.
			if (island == null)
			{
				return false;
			}
			return island.VisitCount > 0;			
		}

		public Position GetPlayerState()
		{
			return _journeyManager.GetPlayerPosition();
		}
	}
}
