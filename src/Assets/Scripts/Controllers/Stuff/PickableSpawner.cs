/*
 * Spawns floating pickable items from a pool on a randomized schedule and places them in the water
 * beside the raft. LateStep checks each frame whether the deadline from Settings.Next has passed.
 * Each timed spawn is a mining item, and every third one also brings a non-mining item. A
 * successful placement (and an empty pool) sets the next deadline, while pausing freezes the time
 * left until it. The X offset is drawn by rejection sampling against a curve, then pushed outside
 * the raft's width for non-mining items.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Signals;
using Acme.Utils;
using Adrvertise;
using Construct.Controllers;
using Spreadsheets.Stepables;
using Survival.Components;
using Survival.Models;
using Survival.Signals;
using Survival.Widgets.UI.Controll;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using Construct;
using Dublons.Signals;
using Markers.Models;
using Markers.Signals;
using Installers;

namespace Survival.Controllers
{
	public class PickableSpawner : ILateStepable, IInitializable
	{
		[Serializable]
		public class Settings
		{
			/// <summary>
			/// Acceptance curves for sampled X offsets in [-0.5, 0.5], scaled later by Width.
			/// </summary>
			public AnimationCurve Curve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

			public AnimationCurve SpecialCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

			public float Width = 100f;

			public int MaxSpawnObjects = 25;

			[Header("Spawn time")]
			public float Min = 4f;

			public float Max = 10f;

			/// <summary>
			/// Absolute deadline in Time.time seconds, uniformly between Min and Max from now.
			/// </summary>
			public float Next()
			{
				return Time.time + UnityEngine.Random.Range(Min, Max);
			}
		}

		/// <summary>
		/// Time.time at or after which the next spawn is due.
		/// </summary>
		private float _next;

		private Action<GameObject> _onSpawn;

		private readonly Settings _settings;

		private readonly PoolManager _pool;

		private readonly ItemGenerator _generator;

		private readonly ListenMarker _listen;

		private readonly UnlistenMarker _unlisten;
		private readonly AnalyticsRaft _analyticsRaft;

		private readonly Acme.Gui.Signals.Pause _onPause;

		private readonly TestSpawnPickable _spawnPickable;

		private readonly AddSpecialItem _addSpecial;

		private readonly RemoveSpecialItem _removeSpecial;

		private List<string> _spawnedSpecialItems = new List<string>();

		private List<string> _specialItems = new List<string>();

		private readonly DiContainer _di;

		private UIGameWorldRaycast _caster;

		/// <summary>
		/// Seconds left until _next when the pause began, restored on resume.
		/// </summary>
		private float _timeDifference;

		private bool _isPause;

		private bool _isTutorialDone;

		private int _index;

		private readonly Builder _builder;

		/// <summary>
		/// Counts timed spawns; on the third it resets and triggers an extra non-mining spawn.
		/// </summary>
		private int _pauseForNotMining;

		private Dictionary<Marker, Transform> _markers = new Dictionary<Marker, Transform>();

		public PickableSpawner(Settings settings, ItemGenerator generator, PoolManager pool, Acme.Gui.Signals.Pause onPause, TestSpawnPickable spawnPickable, AddSpecialItem getSpecial, RemoveSpecialItem useSpecial, DiContainer di, Builder builder, ListenMarker listen, UnlistenMarker unlisten, AnalyticsRaft analyticsRaft)
		{
			_onPause = onPause;
			_spawnPickable = spawnPickable;
			_addSpecial = getSpecial;
			_removeSpecial = useSpecial;
			_builder = builder;
			_analyticsRaft = analyticsRaft;
            _listen = listen;
			_unlisten = unlisten;
			_settings = settings;
			_generator = generator;
			_pool = pool;
			_di = di;
			// The pool gets a back-reference to this spawner, and the first deadline is set during
			// construction.
			_pool.Spawner = this;
			_next = _settings.Next();
			_generator.Initialize();
			_onPause.Listen(OnPause);
		}

		private void OnPause(bool b)
		{
			_isPause = b;
            
			if (b)
			{
				// Stores the time left, then shifts the deadline on resume. With _next 12, pausing
				// at time 10 keeps 2, and resuming at time 50 gives _next 52.
				_timeDifference = _next - Time.time;
			}
			else
			{
				_next = _timeDifference + Time.time;
			}
		}

		public void Listen(Action<GameObject> onSpawn)
		{
			_onSpawn = onSpawn;
			_spawnPickable.Listen(OnTestSpawn);
			_pool.Listen(OnInstantiate);
			_addSpecial.Listen(OnGetSpecial);
			_removeSpecial.Listen(OnUseSpecial);
		}

		private void OnUseSpecial(string obj)
		{
			_specialItems.Remove(obj);
		}

		private void OnGetSpecial(string obj)
		{
			// Keeps the special list free of duplicates. OnUseSpecial removes a single occurrence.
			if (!_specialItems.Contains(obj))
			{
			    _specialItems.Add(obj);	
			}
		}

		private void OnTestSpawn(string obj)
		{
			// Test spawns are placed as mining items and skip the analytics event.
			InstantiateItem(_generator.Get(obj), true);
		}

		public void Unlisten()
		{
			_onSpawn = null;
			_pool.Unlisten();
			_spawnPickable.Unlisten(OnTestSpawn);
			_addSpecial.Unlisten(OnGetSpecial);
			_removeSpecial.Unlisten(OnUseSpecial);
			_onPause.Unlisten(OnPause);
		}

		private void OnInstantiate(GameObject gameObject)
		{
			// Every object the pool creates gets a PickableComponent, which InstantiateItem
			// requires.
			gameObject.AddComponent<PickableComponent>();
		}

		public bool IsPaused => _isPause;

		public void LateStep()
		{
           
			// No spawn happens here while the deadline lies ahead. If SpawnItem returns early
			// (wrong scene or no item), _next is not moved, so the check repeats each frame.
			if (_next < Time.time)
			{
				SpawnItem(true);
				_pauseForNotMining++;
				if (_pauseForNotMining > 2)
				{
					_pauseForNotMining = 0;
					SpawnItem(false);
				}
			}

          
			foreach (var marker in _markers)
			{
				// Markers follow their targets 0.7 units above.
				marker.Key.Position = marker.Value.position + Vector3.up * 0.7f;
			}
		}

		private void SpawnItem(bool forMining)
		{

			var scene = SceneManager.GetActiveScene();
			if (scene.name != "Game")
			{
				return;
			}

			// A null item from the generator means nothing is spawned this time.
			var item = _generator.Get();
			
			if (item == null)
			{
				return;
			}

			_analyticsRaft.SpawnFloatingItem(item.Uid);
		
			InstantiateItem(item,forMining);
		}

		public void SpawnEditor()
		{
			SpawnItem(false);
		}

		private bool InstantiateItem(IPickable item,bool forMining, Action desctroyed = null)
		{
			var scene = SceneManager.GetActiveScene();
			if (scene.name != "Game")
			{
				return false;
			}

			// An empty pool pushes the deadline forward instead of retrying every frame.
			var gameObject = _pool.Get(item.Uid, forMining);
			if (gameObject == null)
			{
				_next = _settings.Next();
				return false;
			}
			
			var current = gameObject.transform;
			var pickable = gameObject.GetComponent<PickableComponent>();
			// Without the component the method returns false and the deadline is left unchanged.
			if (pickable == null)
			{
				return false;
			}
			
			_di.Inject(pickable);

			pickable.Uid = item.Uid;
			pickable.Enable();

			if (_onSpawn != null)
			{
				_onSpawn(gameObject);
			}

			if (!item.Special)
			{
				// Normal items use the full [-0.5, 0.5] sample times Width. Special items sample
				// within [-0.1, 0.1] and are flagged.
				current.localPosition = new Vector3(GetPosition() * _settings.Width, 0f, 0f);
			}
			else
			{
				pickable.Special = true;
				current.localPosition = new Vector3(GetSpecialPosition() * _settings.Width, 0f, 0f);
			}

			current.localPosition = GetNewPosition(current.localPosition,forMining);
			current.rotation = Quaternion.identity;
			CreateMarker(pickable);

			if (desctroyed != null)
			{
				pickable.OnDestroy += desctroyed;
			}

			// The next deadline is counted from the moment this placement finished.
			_next = _settings.Next();
			return true;
		}

		public void CreateMarker(PickableComponent pickable)
		{

        }

		private Vector3 GetNewPosition(Vector3 pos,bool forMining)
		{
			// Mining items keep the sampled offset unchanged.
			if (forMining)
			{
				return pos;
			}
			
			var _borderCoordX = _builder.GetRaftLengthByCoordX() - 2; // два метра от конца плота
			
			// Picks the side of the raft: -1 or +1.
			int random = UnityEngine.Random.Range(0, 2);

			if (random == 0)
			{
				random = -1;
			}

			if (_borderCoordX > 30)
			{
				_borderCoordX = 30; // максимум 30 метров для колижена, дальше не появляется
			}
			
			// Pushes the item past the border on the chosen side, e.g. raft X length 10 (border 8)
			// and sampled x 20 on side -1 give -28.
			pos = new Vector3(random * (_borderCoordX + Math.Abs(pos.x)), pos.y, pos.z);

			if (!forMining)
			{
				// Then adds Width to 2×Width further out, so with Width 100 the example ends
				// between -128 and -228.
				pos += new Vector3(random * (_settings.Width + UnityEngine.Random.Range(0f, _settings.Width)), 0f, 0f);
			}
			
			// Places the item one unit beyond the raft's Z length.
			pos+= new Vector3(0, 0, _builder.GetRaftLengthByCoordZ() + 1f);
			// If the item would still be within 2 units of the raft's X extent, x is set to that
			// distance on the positive side.
			if (Math.Abs(pos.x) < _builder.GetRaftLengthByCoordX() + 2)
			{
				pos = new Vector3(_builder.GetRaftLengthByCoordX() + 2, pos.y, pos.z);
			}
			return pos;
		}

		private float GetPosition()
		{
			// Accepts a uniform sample with probability equal to the curve's value there. After
			// 100 rejections it falls back to a uniform draw.
			for (int i = 0; i < 100; i++)
			{
				float num = UnityEngine.Random.Range(-0.5f, 0.5f);
				if (UnityEngine.Random.value < _settings.Curve.Evaluate(num))
				{
					return num;
				}
			}
			return UnityEngine.Random.Range(-0.5f, 0.5f);
		}
		
		private float GetSpecialPosition()
		{
			for (int i = 0; i < 100; i++)
			{
				float num = UnityEngine.Random.Range(-0.1f, 0.1f);
				if (UnityEngine.Random.value < _settings.SpecialCurve.Evaluate(num))
				{
					return num;
				}
			}
			return UnityEngine.Random.Range(-0.5f, 0.5f);
		}

		public void Initialize()
		{
			// Looks up the scene's raycaster once at initialization.
			_caster = UnityEngine.Object.FindObjectOfType<UIGameWorldRaycast>();
		}
	}
}
