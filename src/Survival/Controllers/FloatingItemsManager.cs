/*
 * Drifts spawned pickables along z and then retires them. Every instance the spawner reports gets
 * a FloatingItemComponent that is tracked in _items. Step moves floating items by Speed per second
 * and deactivates items that are past DistanceDestroy or inactive. Pause changes are pushed to
 * every tracked item, and all three signal subscriptions are dropped when the level unloads.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Signals;
using Construct;
using Construct.Controllers;
using LoadLevelManager.Signals;
using Spreadsheets.Stepables;
using Survival.Components;
using UnityEngine;
using Zenject;

namespace Survival.Controllers
{
	public class FloatingItemsManager : IStepable
	{
		private readonly Settings _settings;
		private readonly PickableSpawner _spawner;
		private readonly Pause _onPause;
		private readonly Builder _builder;
		private readonly UnloadLevel _unloadLevel;

		private readonly List<FloatingItemComponent> _items = new List<FloatingItemComponent>();
		/// <summary>
		/// Removals are buffered here because _items cannot be modified while Step is iterating
		/// over it.
		/// </summary>
		private readonly List<FloatingItemComponent> _remove = new List<FloatingItemComponent>();

		private bool _isPause;
		private float _distance;

		public FloatingItemsManager(Settings settings, PickableSpawner spawner, Pause onPause, UnloadLevel unloadLevel,
		                            Builder builder)
		{
			_settings = settings;
			_spawner = spawner;
			_onPause = onPause;
			_builder = builder;
			_unloadLevel = unloadLevel;
			_spawner.Listen(OnSpawn);
			_onPause.Listen(OnPause);
			_unloadLevel.Listen(OnUnloadLevel);
			_distance = _settings.DistanceSpawn;
		}

		private void OnPause(bool onPause)
		{
			_isPause = onPause;

			foreach (var item in _items)
			{
				item.DoPause(onPause);
			}
		}

		private void OnUnloadLevel()
		{
			_spawner.Unlisten();
			_onPause.Unlisten(OnPause);
			_unloadLevel.Unlisten(OnUnloadLevel);
		}

		private void OnSpawn(GameObject instance)
		{
			// An existing component on the instance is reused; otherwise one is added.
			var component = instance.GetComponent<FloatingItemComponent>() ??
			                instance.AddComponent<FloatingItemComponent>();
			_items.Add(component);
			component.Init();
			component.IsFloating = true;
			// Recomputed on each spawn; with the default DistanceSpawn of 80 and a raft length of
			// 12, this gives 92.
			_distance = _settings.DistanceSpawn + _builder.GetRaftLengthByCoordZ();
		}

		public bool IsPaused
		{
			get { return _isPause; }
		}

		public void Step()
		{
			// Speed is a vector, so the offset is a displacement. With the default (0,0,1) and a
			// deltaTime of 0.02, an item moves 0.02 units toward negative z.
			var offset = _settings.Speed * Time.deltaTime;

			foreach (var item in _items)
			{
				// Destroyed items compare equal to null through Unity's overload. They are skipped
				// and never added to _remove.
				if (item == null)
				{
					continue;
				}

				var pos = item.Position;

				// With DistanceDestroy at 50, an item is retired once z drops below -50. Inactive
				// items are retired wherever they are.
				if (pos.z < -_settings.DistanceDestroy || item.IsActive == false)
				{
					_remove.Add(item);
				}
				else
				{
					if (item.IsFloating)
					{
						item.Position = pos - offset;
					}
				}
			}

			foreach (var item in _remove)
			{
				_items.Remove(item);
				// Retired items are deactivated, not destroyed.
				item.gameObject.SetActive(false);
			}

			_remove.Clear();
		}

		[Serializable]
		public class Settings
		{
			public Vector3 Speed = new Vector3(0, 0, 1);
			public float DistanceSpawn = 80;
			public float DistanceDestroy = 50;
		}
	}
}
