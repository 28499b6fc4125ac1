/*
 * Spawns floating items under this transform and caps how many mining items appear across
 * sessions. Get instantiates a prefab from the provider, keeping mining items in per-uid lists and
 * other items in _props. It also saves the mining count through the data service. Listen registers
 * the instantiate callback and the renew signal, whose handler destroys every item and resets the
 * saved count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Survival.Signals;
using Survival.Windows;
using UnityEngine;
using Zenject;
using static Survival.Controllers.PickableSpawner;

namespace Survival.Components
{
	public class PoolManager : MonoBehaviour
	{
		[Inject] private Settings _settiings;
		[Inject] private IPrefabProvider _provider;
		[Inject] private DiContainer _diContainer;
		[Inject] private RenewSpawnFloatingItems _renew;
		[Inject] private IDataService _dataService;
		[Inject] private EventMessage _eventMessage;

		private const string SAVE_COUNT = "save.count.floating";
		private const string SHOW_COUNT = "save.count.floating.hint";

		private readonly Dictionary<string, List<GameObject>> _dictionary = new Dictionary<string, List<GameObject>>();
		private readonly List<GameObject> _props = new List<GameObject>();

		private Action<GameObject> _onInstantiate;
		private int _hintShowCount;
		private bool _isShow;
		private int _countSpawn;

		public Controllers.PickableSpawner Spawner { get; set; }

		private void Start()
		{
			transform.SetAsLastSibling();
			transform.hierarchyCapacity = 100;
			_hintShowCount = _dataService.GetInt(SHOW_COUNT);
		}

		public void Listen(Action<GameObject> onInstantiate)
		{
			_onInstantiate = onInstantiate;
			_renew.Listen(Renew);
		}

		public void Unlisten()
		{
			_onInstantiate = null;
			_renew.Unlisten(Renew);
		}

		private void Renew()
		{
			RemoveAllProps();
            _countSpawn = 0;
			_dataService.SetInt(SAVE_COUNT, _countSpawn);
			_dataService.Save();
		}

		public GameObject Get(string uid, bool forMining)
		{
			var pool = Find(uid);

            // If a uid's list holds an inactive object, that object is removed and destroyed, and
            // this call spawns nothing.
            var refresh = pool.FirstOrDefault(x => !x.activeSelf);
            {
                if (refresh != null)
                {
                    pool.Remove(refresh);
                    Destroy(refresh);
                    return null;
                }
            }

            RemoveInactiveProps();

			// The saved count is loaded lazily, only while the in-memory count is still zero.
			if (_countSpawn == 0 && _dataService.Has(SAVE_COUNT))
				_countSpawn = _dataService.GetInt(SAVE_COUNT);

			// At the cap, for example 20 of 20, nothing spawns. The hint counter rises at most
			// once per run of refusals, up to 3, because _isShow resets only after a successful
			// spawn.
			if (_countSpawn >= _settiings.MaxSpawnObjects)
			{
				if (_hintShowCount < 3 && !_isShow)
				{
					_isShow = true;
					_dataService.SetInt(SHOW_COUNT, ++_hintShowCount);
				}

				return null;
			}

			if (forMining)
			{
				_countSpawn++;
				_dataService.SetInt(SAVE_COUNT, _countSpawn);
				_dataService.Save();
			}

			var gameObject = _diContainer.InstantiatePrefab(_provider.Get(uid));
			// Passing false keeps the prefab's local transform relative to the pool instead of
			// preserving its world position.
			gameObject.transform.SetParent(transform, false);

			if (forMining)
			{
				pool.Add(gameObject);
				gameObject.name += "ActiveSpawn";
			}
			else
			{
				_props.Add(gameObject);
			}

			_onInstantiate?.Invoke(gameObject);

			_isShow = false;

			return gameObject;
		}

	
		private void RemoveInactiveProps()
		{
			var inactives = _props.FindAll(x => !x.activeSelf);

			for (int i = 0; i < inactives.Count; i++)
				Destroy(inactives[i]);

			// The same predicate removes from the list exactly the objects just destroyed.
			_props.RemoveAll(x => !x.activeSelf);
		}

		private void RemoveAllProps()
		{
			var dictValues = _dictionary.Values;
			foreach (var props in dictValues)
			{
				foreach (var prop in props)
					Destroy(prop);
			}
			_dictionary.Clear();

			foreach (var prop in _props)
			{
				Destroy(prop);
			}
			_props.Clear();
		}

		private List<GameObject> Find(string uid)
		{
			if (!_dictionary.ContainsKey(uid))
				_dictionary[uid] = new List<GameObject>();

			return _dictionary[uid];
		}
	}
}
