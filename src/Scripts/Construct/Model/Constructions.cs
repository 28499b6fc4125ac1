/*
 * ScriptableObject asset that lists the construction definitions and looks them up by uid.
 * Initialize resolves each upgrade ingredient's Item from its Thing through Items, so it has to
 * run before those items are read.
 */
using System.Linq;
using Survival.Models;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Construct.Model
{
	[CreateAssetMenu(fileName = "Construcions", menuName = "Survival/Constructions")]
	public class Constructions : DownloadableScriptableObject
	{
		[SerializeField]
		private Construction[] _list;

		public Construction[] List => _list;

		public Construction Find(string uid)
		{
			// Returns null when no entry has the uid and throws when two entries share it.
			return _list.SingleOrDefault(x => x.Uid == uid);
		}

		public bool FindSafe(string uid, out Construction construction)
		{
			construction = _list.SingleOrDefault(x => x.Uid == uid);
			return construction != null;
		}

		public void Sort()
		{
			// Replaces the list with a copy ordered by uid using the default string comparer.
			_list = _list.OrderBy(x => x.Uid).ToArray();
		}

		public void Initialize(Items items)
		{
			foreach (var construction in _list)
			{
				foreach (var upgrade in construction.Upgrades)
				{
					foreach (var ingredient in upgrade.Ingredients)
					{
						ingredient.Item = items.Get(ingredient.Thing);
					}
				}
			}
		}
	}
}
