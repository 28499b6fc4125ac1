/*
 * Serializable data for a gatherable resource: hits and total amount to take it, a tools string,
 * respawn hours and weighted drops, each with a quantity range.
 */
using System;
using System.Collections.Generic;
using static DropContainers.Resource.DropContainers;
using UnityEngine;

namespace Survival.Islands.ResOnIsland
{
	[Serializable]
	public class DropsInRes
	{
		public string Item;
		public int Min, Max, Probality;
	}
}

namespace Survival.Islands.ResOnIsland.Model
{
	[Serializable]
	public class Res
	{
		public ResType Type;
		public int HitsForTake, SummaryResForTake;
		public string Tools;
		public List<DropsInRes> Drops;
		public int RespawnHours;
		/// <summary>
		/// Sums the drop weights, rolls 0..total inclusive and returns the first drop whose running
		/// sum reaches the roll. Its quantity is drawn from Min to Max inclusive. For example,
		/// weights 2 and 3 give rolls 0–2 to the first drop and 3–5 to the second.
		/// </summary>
		public ItemWithQuantity GetRandomRes()
		{
			int maxProbality = 0;
			foreach (var drop in Drops)
			{
				maxProbality += drop.Probality;
			}

			int randomRes = UnityEngine.Random.Range(0, maxProbality + 1);
			
			int curProbality = 0;
			for (int i = 0; i < Drops.Count; i++)
			{
				curProbality += Drops[i].Probality;
				if (curProbality >= randomRes)
				{
					return new ItemWithQuantity(Drops[i].Item,
						UnityEngine.Random.Range(Drops[i].Min, Drops[i].Max + 1));
				}
			}
			
			return new ItemWithQuantity(Drops[0].Item, UnityEngine.Random.Range(Drops[0].Min, Drops[0].Max + 1));
		}
	}
}
