/*
 * Derives region lists for the map from the open regions in JourneyManager, the anchor links in
 * AnchorsTrip and the islands in IslandsSystem. GetAvailableForDiscover walks every anchor of
 * every open region and collects the regions one link away that are not open yet; GetCloseRegions
 * starts from the distinct anchors of all islands and removes the open region numbers.
 */
using System.Collections.Generic;
using Survival.GlobalMap.Data;
using UnityEngine;

namespace Survival.GlobalMap
{
	public class RegionsManager
	{
		private readonly AnchorsTrip _anchorsTrip;
		private readonly JourneyManager _journeyManager;
		private readonly IslandsSystem _islandsSystem;

		public RegionsManager(AnchorsTrip anchorsTrip, JourneyManager journeyManager, IslandsSystem islandsSystem)
		{
			_anchorsTrip = anchorsTrip;
			_journeyManager = journeyManager;
			_islandsSystem = islandsSystem;
		}


		/// <summary>
		/// Получение единичек с открытых регионов
		/// </summary>
		/// <returns></returns>
		public List<int> GetAvailableForDiscover()
		{
			List<int> list = new List<int>();
			var openRegions = _journeyManager.GetOpenRegions();

			foreach (int region in openRegions)
			{
				List<int> regionAnchors = _islandsSystem.GetAnchorsFromRegion(region);

				foreach (int anchor in regionAnchors)
				{
					List<int> connectAnchors = _anchorsTrip.GetNextAnchors(anchor);

					foreach (int nextAnchor in connectAnchors)
					{
						int regionOfNextAnchor = _islandsSystem.GetRegion(nextAnchor);

						if (openRegions.Contains(regionOfNextAnchor))
						{
							continue;
						}

						// Several anchors can link into the same region, so duplicates are
						// dropped; two links into region 4 add it once.
						if (list.Contains(regionOfNextAnchor))
						{
							continue;
						}
						
						list.Add(regionOfNextAnchor);
					}
				}
			}

			return list;
		}
		
		/// <summary>
		/// Получение десяток с закрытых регионов
		/// </summary>
		/// <returns></returns>
		public List<int> GetCloseRegions()
		{
			List<int> anchors = GetAllAnchors();

			var openRegions = _journeyManager.GetOpenRegions();

			foreach (int open in openRegions)
			{
				anchors.Remove(open);
			}

			return anchors;
		}

		
		/// <summary>
		/// Все регионы (десятки), где есть острова
		/// </summary>
		/// <returns></returns>
		private List<int> GetAllAnchors()
		{
			List<int> result = new List<int>();

			var islands = _islandsSystem.Islands;

			foreach (ModelIsland island in islands)
			{
				int anchor = island.Anchor;

				// Keeps first-seen order and one entry per anchor.
				if (!result.Contains(anchor))
				{
					result.Add(anchor);
				}
			}

		
			return result;
		}
		
		
		
		
	}
}
