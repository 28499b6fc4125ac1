/*
 * Converts trigger contact with objects tagged Item into collect signals. For a pickable that is
 * not special, each entry in its table is resolved to an item and fired together with this
 * collector's Uid. The pickable is then destroyed.
 */
using System.Linq;
using Survival.Components;
using Survival.Signals;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Controllers
{
	public class CollectorController : MonoBehaviour
	{
		[Inject] private PickablesManager _pickables;
		[Inject] private Items _db;
		[Inject] private CollectItems _collect;

		[HideInInspector] public string Uid;

		private void OnTriggerEnter(Collider other)
		{
			if (other.gameObject.CompareTag("Item"))
			{
				var pickableComponent = other.transform.GetComponent<PickableComponent>();

				// The pickable is destroyed only when OnCollect accepts it, so special pickables
				// stay in the scene.
				if (pickableComponent != null && OnCollect(pickableComponent))
				{
					pickableComponent.Destroy();
				}
			}
		}

		public bool OnCollect(PickableComponent component)
		{
			if (!component.Special)
			{
				var entries = _pickables.Get(component.Uid).GetEntries().ToList();

				foreach (var entry in entries)
				{
					// Special entries and the "Nothing" uid are skipped. A pickable whose entries
					// are all skipped still returns true and is consumed without firing anything.
					if (!entry.Special && entry.Uid != "Nothing")
					{
						var item = _db.Get(entry.Uid);
						_collect.Fire(Uid, item, entry.Count);
					}
				}

				return true;
			}

			return false;
		}
	}
}
