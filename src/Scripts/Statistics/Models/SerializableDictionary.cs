/*
 * Provides a string-keyed dictionary that Unity can serialize, an aggregate record for numeric
 * statistics, and a keyed store that persists such a dictionary through the data service. Storage
 * keeps a SerializableDictionary in memory and merges repeated keys with the combine function it
 * is given. It reads and writes the whole dictionary under one data-service key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Quests.Enums;
using UnityEngine;

namespace Statistics.Models
{
	public class SerializableDictionary<T> : Dictionary<string, T>, ISerializationCallbackReceiver
	{
		[SerializeField] private List<string> _keys = new List<string>();
		[SerializeField] private List<T> _values = new List<T>();


		/// <summary>
		/// Unity calls this before serializing. The pairs are copied into two parallel lists
		/// because Unity does not serialize Dictionary itself.
		/// </summary>
		public void OnBeforeSerialize()
		{
			_keys = new List<string>();
			_values = new List<T>();
			foreach (var pair in this)
			{
				_keys.Add(pair.Key);
				_values.Add(pair.Value);
			}
		}

		public void OnAfterDeserialize()
		{
			// Rebuilds the dictionary from the lists, where a repeated key keeps the value at its
			// last index. The lists are emptied afterwards, so they hold data only around a
			// serialization pass.
			Clear();
			for (var i = 0; i < _keys.Count; i++)
			{
				this[_keys[i]] = _values[i];
			}

			if (_keys.Count != _values.Count)
			{
				throw new Exception(string.Format(
					"there are {0} keys and {1} values after deserialization. Make sure that both key and value types are serializable.",
					_keys.Count, _values.Count));
			}

			_keys.Clear();
			_values.Clear();
		}
	}

	[Serializable]
	public class StatisticEntry
	{
		public double Total;
		public double Average;
		public int Count;
		public double Last;

		public StatisticEntry()
		{
		}

		public StatisticEntry(double value)
		{
			Total = value;
			Average = value;
			Count = 1;
			Last = value;
		}
		
		/// <summary>
		/// Merges b into a. For example, a {Total 3, Count 2} plus b {Total 4, Last 4} gives Total
		/// 7, Count 3, Average 7/3 and Last 4.
		/// </summary>
		public static StatisticEntry operator +(StatisticEntry a, StatisticEntry b) => new StatisticEntry
		{
			Total = a.Total + b.Total,
			Count = a.Count + 1,
			Average = (a.Total + b.Total) / (a.Count + 1),
			Last = b.Last
		};

		public void Clear()
		{
			Total = 0;
			Average = 0;
			Count = 0;
			Last = 0;
		}

		public double this[ValueKeyEnum value]
		{
			get
			{
				switch (value)
				{
					case ValueKeyEnum.Total:
						return Total;
					case ValueKeyEnum.Average:
						return Average;
					case ValueKeyEnum.Count:
						return Count;
					case ValueKeyEnum.Last:
						return Last;
					default:
						throw new ArgumentOutOfRangeException(nameof(value), value, null);
				}
			}
		}
	}
	
	class Storage<T> : IEnumerable<KeyValuePair<string,T>>
	{
		private readonly string _key;
		private readonly IDataService _db;
		private readonly Func<T, T, T> _add;
		private SerializableDictionary<T> _entries = new SerializableDictionary<T>();

		
		public Storage(string key, IDataService db, Func<T, T, T> add)
		{
			_key = key;
			_db = db;
			_add = add;
		}

		/// <summary>
		/// An existing key is combined with its stored value through _add; a new key stores the
		/// entry as it is.
		/// </summary>
		public void Add(string key, T entry)
		{
			if (_entries.ContainsKey(key))
			{
				_entries[key] = _add(_entries[key], entry);
				return;
			}
			_entries[key] = entry;
		}

		public bool ContainsKey(string key)
		{
			return _entries.ContainsKey(key);
		}
		
		/// <summary>
		/// A missing key returns default(T), which is 0 for double and null for reference types.
		/// </summary>
		public T Get(string key) => _entries.ContainsKey(key) ? _entries[key] : default(T);

		public void Save()
		{
			_db.SetObject(_key, _entries);
			_db.Save();
		}

		public void Load()
		{
			_entries.Clear();
			// Replaces the dictionary with the stored one, or keeps the emptied instance when
			// nothing is stored.
			_entries = _db.GetObject<SerializableDictionary<T>>(_key) ?? _entries;
		}

		public void Delete()
		{
			_entries.Clear();
			_db.Delete(_key);
		}

		
		/// <summary>
		/// Empties memory only; the stored copy stays until Save or Delete.
		/// </summary>
		public void Clear()
		{
			_entries.Clear();
		}
		
		public void DrawAllKeys()
		{
			foreach (var entry in _entries)
			{
				Debug.Log($"[Storage] Key: {entry.Key}");
			}
		}

		public IEnumerator<KeyValuePair<string, T>> GetEnumerator() => _entries.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
