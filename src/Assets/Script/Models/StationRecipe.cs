/*
 * Serializable recipe data. Inject resolves ingredient items from the item database, and CanCreate
 * checks whether a set of cells holds every consumed ingredient in the required amount.
 */
using System;
using System.Collections.Generic;
using Containers.Models;
using Things.Models;

namespace Survival.Models
{
	[Serializable]
	public class StationRecipe
	{
		public enum Type 
		{ 
			Normal,
			Premium
		}

		public int Duration = 120;
		public int Level;
		public int SpeedUpTime;
		public Ingredient[] Consume;
		public Ingredient[] Result;
		public Type RecipeType;

		/// <summary>
		/// Sets Item on every Consume and Result ingredient from db, looked up by its Thing.
		/// </summary>
		public void Inject(Items db)
		{
			foreach (var ingredient in Consume)
				ingredient.Item = db.Get(ingredient.Thing);
			foreach (var ingredient in Result)
				ingredient.Item = db.Get(ingredient.Thing);
		}

		/// <summary>
		/// Quantities are summed per item uid across cells, so stacks of 3 and 2 of one item count
		/// as 5 and satisfy a Consume amount of 4. A missing uid fails, and an empty Consume
		/// returns true.
		/// </summary>
		public bool CanCreate(Cell[] cells)
		{
			Dictionary<string, int> things = new Dictionary<string, int>();
			foreach (var cell in cells)
			{
				if (cell.Thing == null)
				{
					continue;
				}

				var thingUid = cell.Thing.Uid.Uid;
				if (things.ContainsKey(thingUid))
				{
					things[thingUid] += cell.Quantity;
				}
				else
				{
					things.Add(thingUid, cell.Quantity);
				}
			}
			
			foreach (var consume in Consume)
			{
				var uid = consume.Thing.Uid;
				if (things.ContainsKey(uid))
				{
					if (things[uid] < consume.Amount)
					{
						return false;
					}
				}
				else
				{
					return false;
				}
			}

			return true;
		}
	}
}
