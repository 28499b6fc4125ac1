/*
 * Tracks named statistics in three persisted stores: plain running totals, local aggregated
 * entries and global aggregated entries. The constructor loads all three stores, and Initialize
 * subscribes to the increment and add signals. Each update fires change and happened signals, plus
 * an entry event for keys that hold at least one Listen registration. SaveGlobal folds local data
 * into the global store, and GetEntry combines global and local data.
 */
using System;
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Statistics.Models;
using Statistics.Signals;
using UnityEngine;
using Zenject;
namespace Statistics
{
	public class StatisticsManager : IInitializable, IDisposable
	{
		private readonly Storage<double> _local;
		private readonly Storage<StatisticEntry> _localEntries;
		private readonly Storage<StatisticEntry> _globalEntries;
		/// <summary>
		/// Counts Listen calls per key; only keys present here get a StatisticEvent.
		/// </summary>
		private readonly Dictionary<string, int> _keyEvents = new Dictionary<string, int>();
		private readonly StatisticsAdd _add;
		private readonly StatisticsInc _inc;
		private readonly StatisticEvent _event;
		private readonly StatisticsChange _change;
		private readonly StatisticsHappened _happened;
		private bool _isLoaded;

		
		public StatisticsManager(
			IDataService service,
			StatisticsAdd add,
			StatisticsInc inc, 
			StatisticEvent ev,
			StatisticsChange change, 
			StatisticsHappened happened)
		{
			_add = add;
			_inc = inc;
			_event = ev;
			_change = change;
			_happened = happened;
			_local = new Storage<double>("Player.Statistic", service, (x, y) => x + y);
			_localEntries = new Storage<StatisticEntry>("Player.StatisticEntry", service, (x, y) => x + y);
			_globalEntries = new Storage<StatisticEntry>("Player.GlobalStatistic", service, (x, y) => x + y);
			Start();
		}

		private void Start()
		{
			_local.Load();
			_localEntries.Load();
			_globalEntries.Load();
			_isLoaded = true;
		}

		public void Initialize()
		{
			_inc.Listen(OnInc);
			_add.Listen(OnAdd);
			Debug.Log("[StatisticsManager] Initialized!");
		}

		public void Dispose()
		{
			_inc.Unlisten(OnInc);
			_add.Unlisten(OnAdd);
		}

		private void OnInc(string key)
		{
			if (!_isLoaded) return;
			// An increment updates both the entry store and the double store, but only the double
			// store is saved here.
			_localEntries.Add(key, new StatisticEntry(1));
			_local.Add(key, 1);
			_change.Fire(key);
			var value = GetLocalEntry(key);
			if (value != null)
			{
				_happened.Fire(key, (int) value.Total);
			}
			if (_keyEvents.ContainsKey(key))
			{
				_event.Fire(key, GetLocalEntry(key));
			}
			_local.Save();
		}
		
		public void OnAdd(string key, double value)
		{
			if (!_isLoaded) return;
			// Add updates only the entry store and saves nothing.
			_localEntries.Add(key, new StatisticEntry(value));
			_change.Fire(key);
			var el = GetLocalEntry(key);
			_happened.Fire(key, (int) el.Total);
			if (_keyEvents.ContainsKey(key))
			{
				_event.Fire(key, GetLocalEntry(key));
			}
		}

		public double Get(string key) => _local.Get(key);

		public void Listen(string key)
		{
			if (_keyEvents.ContainsKey(key))
			{
				_keyEvents[key]++;
			}
			else
			{
				_keyEvents.Add(key, 1);
			}
		}

		public void Unlisten(string key)
		{
			if (_keyEvents.ContainsKey(key))
			{
				_keyEvents[key]--;
				if (_keyEvents[key] == 0)
				{
					_keyEvents.Remove(key);
				}
			}
		}
		
		public StatisticEntry GetLocalEntry(string key)
		{
			StatisticEntry localEntry = null;
			if (_localEntries.ContainsKey(key))
			{
				localEntry = _localEntries.Get(key);
			}
			else
			{
				// A key without an entry gets a one-sample entry built from the double store (0 if
				// absent), so this method never returns null.
				localEntry = new StatisticEntry(_local.Get(key));
			}

			return localEntry;
		}

		public void ClearLocalEntry(string key)
		{
			// When the key exists only in the double store, the cleared object is a fresh copy, so
			// the stored data does not change.
			var entry = GetLocalEntry(key);
			if (entry == null) return;
			entry.Clear();
		}

		public StatisticEntry GetGlobalEntry(string key)
		{
			return _globalEntries.Get(key);
		}

		public StatisticEntry GetEntry(string key)
		{
			// The local entry is never null, so the result is global + local whenever a global
			// entry exists. For example, global {Total 10, Count 4} plus local {Total 3} gives
			// Total 13, Count 5 and Average 2.6.
			var res = GetLocalEntry(key);
			var globalEntry = GetGlobalEntry(key);
			if (res != null && globalEntry != null)
				return globalEntry + res;
			else if (res != null)
				return res;
			else if (globalEntry != null)
				return globalEntry;
			else
				return null;
		}

		public void SaveLocal()
		{
			_local.Save();
			_localEntries.Save();
		}

		public void SaveGlobal()
		{
			foreach (var val in _localEntries) _globalEntries.Add(val.Key, val.Value);

			// Keys that have only a double total are added as one-sample entries; the local stores
			// are not cleared.
			foreach (var val in _local) if (!_localEntries.ContainsKey(val.Key)) _globalEntries.Add(val.Key, new StatisticEntry(val.Value));
			_globalEntries.Save();
		}

		public void ClearLocal()
		{
			// Removes local data from storage as well as from memory, whereas ClearAll only
			// empties memory.
			_local.Delete();
			_localEntries.Delete();
		}

		public void ClearAll()
		{
			_local.Clear();
			_localEntries.Clear();
			_globalEntries.Clear();
		}

		public int LaunchCount()
		{
			return 0;
		}
	}
}
