/*
 * Asset mapping island index strings to resource lists and to the item names shown in a window.
 * Each lookup uses the first entry whose index matches.
 */
using System.Collections.Generic;
using Survival.Ai.Enemy.Models;
using Survival.Models;
using UnityEngine;
using UnityEngine.Serialization;

namespace Survival.Islands.ResOnIsland.Model
{
	[CreateAssetMenu(menuName = "Islands/ResOnIsland", fileName = "ResOnIsland")]
	public class ResOnIslandData : DownloadableScriptableObject
	{
		[FormerlySerializedAs("_res")] 
		[SerializeField]
		private List<ResOnIslandModel> _res;
		
		public List<Res> GetResForIsland(string islandIndex)
		{
			// A missing island logs an error and gets a new empty list. A found island returns the
			// stored list itself, so edits to it change the asset's data.
			ResOnIslandModel res = _res.Find(x => x.IslandIndex == islandIndex);
			if (res == null)
			{
				Debug.LogError("Не найдены ресурсы для острова " + islandIndex);
				return new List<Res>();
			}

			return res.Resources;
		}

		public List<string> GetShowInWindowResForIsland(string islandIndex)
		{
			ResOnIslandModel res = _res.Find(x => x.IslandIndex == islandIndex);
			// A missing entry, or a null or empty ShowItems list, falls back to four fixed item
			// names.
			if (res == null || res.ShowItems == null || res.ShowItems.Count == 0)
			{
				Debug.LogError("Не найдены ресурсы для острова " + islandIndex);
				List<string> list = new List<string>();
				list.Add("Fern");
				list.Add("Reed");
				list.Add("Copper");
				list.Add("Sulfur");
				return list;
			}

			return res.ShowItems;
		}
	}
}
