/*
 * Asset holding the station definitions, with lookup by Uid, item injection into every recipe and
 * upgrade, sorting and clearing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

namespace Survival.Models
{
	[CreateAssetMenu(menuName="Stations", fileName="Stations")]
	public class Stations : DownloadableScriptableObject
	{
		#region Public Properties

		/// <summary>
		/// The attribute keeps assets saved under the old field name loading into List.
		/// </summary>
		[FormerlySerializedAs("_stations")]
		public List<Station> List;

		#endregion

		/// <summary>
		/// Returns null when no station matches and throws when several share the Uid.
		/// </summary>
		public Station Find(string station)
		{
			return List.SingleOrDefault(x => x.Uid == station);
		}

		/// <summary>
		/// Must run before recipe or upgrade ingredients' Item values are used.
		/// </summary>
		public void Inject(Things.Models.Items db)
		{
			foreach (var station in List)
			{
				foreach (var recipe in station.Recipes)
					recipe.Inject(db);
				foreach (var upgrade in station.Upgrades)
					upgrade.Inject(db);
			}
		}

		/// <summary>
		/// Replaces List with a new list ordered by Uid, using the default string comparer.
		/// </summary>
		public void Sort()
		{
			List = List.OrderBy(x => x.Uid).ToList();
		}

		public override void Clear()
		{
			List.Clear();
		}
	}
}
