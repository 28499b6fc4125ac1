/*
 * Builds IslandManager instances and parents them all under one "Islands" root that is created on
 * first use. Each manager gets its dependencies injected before its island is created. For a new
 * island, the type comes from IslandsSystem, and the position is the anchor-to-island direction
 * scaled to a fixed radius. Enemies are cut down to the type's place count, and trash is drawn at
 * random. CreateFromModel instead rebuilds a saved model unchanged. Drop containers are filled
 * from the island's drop table, with a random prefab for each container type.
 */
using System.Collections.Generic;
using System.Linq;
using Survival.Ai.Enemy.Models;
using Survival.Controllers;
using Survival.GlobalMap.Data;
using Survival.Islands.Data.Drop;
using UnityEngine;
using Zenject;

namespace Survival.Islands
{
	public class IslandsFabric
	{
		/// <summary>
		/// The radius at which islands are placed from the world origin. Bunker islands use their
		/// own smaller value in GetPosition.
		/// </summary>
		public const float MAX_DISTANCE = 400f;
		private readonly DiContainer _di;
		private readonly Survival.Islands.Data.IslandsEnvironmentObjects _environmentObjects;
		private readonly DropPrefabs _dropPrefabs;
		private readonly Survival.Islands.Data.Enemies.EnemiesOnIslands _enemiesOnIslands;
		private Survival.GlobalMap.MapView.MapGenerator.MapIslandGenerator _mapIslandGenerator;
		private readonly IslandsSystem _islandsSystem;
		private readonly Survival.Islands.IslandDrop.IslandDropData _islandDropData;
		private float _lastAngle;
		private Transform _parent;

		public IslandsFabric(DiContainer di, Survival.Islands.Data.IslandsEnvironmentObjects environmentObjects,
			DropPrefabs dropPrefabs, Survival.Islands.Data.Enemies.EnemiesOnIslands enemiseOnIslands,
			Survival.GlobalMap.MapView.MapGenerator.MapIslandGenerator mapIslandGenerator, IslandsSystem islandsSystem,
			Survival.Islands.IslandDrop.IslandDropData islandDropData)
		{
			_di = di;
			_environmentObjects = environmentObjects;
			_dropPrefabs = dropPrefabs;
			_enemiesOnIslands = enemiseOnIslands;
			_mapIslandGenerator = mapIslandGenerator;
			_islandsSystem = islandsSystem;
			_islandDropData = islandDropData;
		}

		/// <summary>
		/// Creates the root object on first use. It creates it again if the previous root was
		/// destroyed, because Unity's null check treats a destroyed object as null.
		/// </summary>
		private Transform GetParent()
		{
			if (_parent == null)
				_parent = new GameObject("Islands").transform;
			return _parent;
		}

		/// <summary>
		/// Creates a new model with fresh enemies and trash and a computed position. Creating the
		/// island comes last, once the model is complete.
		/// </summary>
		public IslandManager CreateIsland(Survival.Islands.Data.Index index, System.Action save)
		{
			IslandManager manager = new IslandManager(save);
			_di.Inject(manager);
			Survival.Islands.Data.IslandTypes type = _islandsSystem.GetModelIsland(index).Type;
			Survival.Islands.Data.IslandModel model =
				new Survival.Islands.Data.IslandModel(type, index, GetPosition(index));

			model.Enemies = CreateEnemies(index, type);
			model.Trash = CreateTrash(_environmentObjects.GetAvailableTrash(),
				_environmentObjects.GetMaxTrashPlacesForIsland(type));
			manager.CreateIsland(model, GetParent());
			return manager;
		}

		/// <summary>
		/// A type with zero enemy places returns an empty list even when enemies are listed. If
		/// there are more enemies than places, only the first ones are kept and an error is logged.
		/// For example, 5 enemies and 3 places keep enemies[0..2].
		/// </summary>
		private List<EnemyIndex> CreateEnemies(Survival.Islands.Data.Index index,
			Survival.Islands.Data.IslandTypes type)
		{
			List<EnemyIndex> enemies = _enemiesOnIslands.GetEnemies(index);
			int maxEnemy = _environmentObjects.GetMaxEnemiesPlacesForIsland(type);
			int count = enemies.Count;
			if (maxEnemy == 0)
				return new List<EnemyIndex>();
			if (count > maxEnemy)
			{
				Debug.LogErrorFormat(
					"Врагов больше чем мест для них !!! Для острова '{0}', и индекса = {1}\n Врагов - {2}, мест - {3}\nИспользуем только первые {3}",
					type.ToString(), index.GetUid(), count, maxEnemy);
				count = maxEnemy;
				List<EnemyIndex> newList = new List<EnemyIndex>();
				for (int i = 0; i < count; i++)
				{
					newList.Add(enemies[i]);
				}

				enemies = newList;
			}

			Debug.LogFormat("[IslandFabric] Create {0} enemies\n for island {1}", enemies.Count, index.GetUid());
			return enemies;
		}

		/// <summary>
		/// Picks a random prefab name count times, loads it and takes its DropContainerComponent,
		/// tagging it with the given type. Entries that fail to load or lack the component are
		/// logged and skipped, so the list can be shorter than count. A null prefab array or a
		/// count of zero or less gives an empty list.
		/// </summary>
		private static List<Survival.Islands.Data.DropContainersForIsland> CreateContainers(
			DropContainers.TypeDropContainers type, string[] prefabs, int count)
		{
			List<Survival.Islands.Data.DropContainersForIsland> container =
				new List<Survival.Islands.Data.DropContainersForIsland>();
			if (prefabs == null)
			{
				Debug.LogError("[IslandsFabric] Can't CreateContainers(..) prefabs == null");
			}
			else if (count > 0)
			{
				for (int i = 0; i < count; i++)
				{
					int index = Random.Range(0, prefabs.Length);
					GameObject item = ResourceManager.ResourceLoader.Get<GameObject>(prefabs[index]);
					DropContainers.DropContainerComponent dropContainer =
						item == null ? null : item.GetComponent<DropContainers.DropContainerComponent>();
					if (dropContainer == null)
					{
						Debug.LogErrorFormat(
							"[IslandsFabric] Can't CreateContainers(..) cause can't find in prefab {0} (prefabs[{1}]) script DropContainerComponent",
							item, index);
						continue;
					}

					dropContainer.TypeDropContainers = type;
					Survival.Islands.Data.DropContainersForIsland containerDropContainersForIsland =
						new Survival.Islands.Data.DropContainersForIsland()
							{Container = dropContainer};
					container.Add(containerDropContainersForIsland);
				}

				if (container.Count == 0)
					Debug.LogErrorFormat("{0} containers({1}).Count == 0",
						"[IslandsFabric] Can't CreateContainers(..) ", type);
			}

			return container;
		}

		/// <summary>
		/// Treats a fixed count as the range count..count.
		/// </summary>
		private int CheckMax(int max, int count, int archipelago, Survival.Islands.Data.IslandTypes island)
		{
			return CheckMax(max, new Survival.Helpers.Range(count, count), archipelago, island);
		}

		/// <summary>
		/// Returns range.Random() clamped to max. For example, if the roll is 5 and max is 3, the
		/// result is 3.
		/// </summary>
		private int CheckMax(int max, Survival.Helpers.Range range, int archipelago, Survival.Islands.Data.IslandTypes island)
		{
			int res = range.Random();
			int correctCount = range.Max;
			if (max < res)
				res = max;
			return res;
		}

		public List<Survival.Islands.Data.DropContainersForIsland> CreateContainersFromTable(
			Survival.Islands.Data.IslandModel model) =>
			CreateContainersFromTable(model.Index.GetUid(), model.IslandType);

		/// <summary>
		/// Takes the island's container types from the drop table, up to the type's container place
		/// count, and builds one container for each. For example, 4 listed types and 3 places use
		/// the first 3 types. A failed prefab adds nothing, so fewer containers may come back.
		/// </summary>
		public List<Survival.Islands.Data.DropContainersForIsland> CreateContainersFromTable(string islandIndex,
			Survival.Islands.Data.IslandTypes islandType)
		{
			List<Survival.Islands.Data.DropContainersForIsland> containers =
				new List<Survival.Islands.Data.DropContainersForIsland>();
			int maxContainerPlaces = _environmentObjects.GetMaxContainerPlacesForIsland(islandType);
			List<DropContainers.TypeDropContainers> dropContainers = _islandDropData.GetDropContainers(islandIndex);
			for (int i = 0; i < (dropContainers.Count >= maxContainerPlaces
				? maxContainerPlaces
				: dropContainers.Count); i++)
			{
				List<Survival.Islands.Data.DropContainersForIsland> data =
					CreateContainers(dropContainers[i], GetPrefabNames(dropContainers[i]), 1);
				containers.AddRange(data);
			}

			return containers;
		}

		/// <summary>
		/// Types outside these four give an empty name array.
		/// </summary>
		private string[] GetPrefabNames(DropContainers.TypeDropContainers typeDropContainers)
		{
			switch (typeDropContainers)
			{
				case DropContainers.TypeDropContainers.Open:
					return _dropPrefabs.GetOpenChests();
				case DropContainers.TypeDropContainers.Close:
					return _dropPrefabs.GetClosedChests();
				case DropContainers.TypeDropContainers.Close2:
					return _dropPrefabs.GetClosed2Chests();
				case DropContainers.TypeDropContainers.Main:
					return _dropPrefabs.GetMainChests();
			}

			return new string[0];
		}

		/// <summary>
		/// The map generator is looked up in the scene if it was not supplied.
		/// </summary>
		private Vector3 GetPosition(Survival.Islands.Data.Index island)
		{
			int anchor = _islandsSystem.GetAnchor(island);
			if (_mapIslandGenerator == null)
				_mapIslandGenerator = Object.FindObjectOfType<Survival.GlobalMap.MapView.MapGenerator.MapIslandGenerator>();
			Vector3 anchorVector = _mapIslandGenerator.GetAnchor(anchor);
			Vector3 islandVector = _mapIslandGenerator.GetIsland(island);
			float maxDistance = _islandsSystem.GetModelIsland(island).Type == Survival.Islands.Data.IslandTypes.Bunker
				? 266.66666f
				: MAX_DISTANCE;
			// Turns the map-plane offset (x, y) into a world offset (x, z) and drops the map z.
			// For example, an island at (3, 4) with its anchor at the origin gives (3, 0, 4).
			// Normalized, that is (0.6, 0, 0.8), and times 400 it is (240, 0, 320). When the
			// island and the anchor coincide, Unity normalizes the near-zero vector to zero, so
			// the island sits at the origin.
			Vector3 position = islandVector - anchorVector;
			position.z = position.y;
			position.y = 0;
			position = position.normalized * maxDistance;
			return position;
		}

		/// <summary>
		/// Uses the saved model as it is; enemies, trash and position are not regenerated.
		/// </summary>
		public IslandManager CreateFromModel(Survival.Islands.Data.IslandModel model, System.Action save)
		{
			IslandManager manager = new IslandManager(save);
			_di.Inject(manager);
			manager.CreateIsland(model, GetParent());
			return manager;
		}

		/// <summary>
		/// Each trash uid goes into a pool once per point of its Probability, so weights A:1 and
		/// B:3 give the pool [A, B, B, B], and B is picked 3 times in 4.
		/// </summary>
		private List<DefaultNamespace.Survival.Islands.TrashForIsland> CreateTrash(
			List<Survival.Islands.Data.IslandsEnvironmentObjects.Trashes> trashes, int maxTrash)
		{
			List<string> probability = new List<string>();
			int sum = 0;
			foreach (var trash in trashes)
			{
				for (int i = 0; i < trash.Probability; i++)
				{
					probability.Add(trash.Uid);
				}
			}

			List<DefaultNamespace.Survival.Islands.TrashForIsland> res =
				new List<DefaultNamespace.Survival.Islands.TrashForIsland>();
			// Each attempt draws a trash entry and a place in 0..maxTrash-1 and keeps it only if
			// that place is still free. The loop stops after maxTrash placements or maxTrash*3
			// attempts, so fewer items can be placed. A maxTrash of 0 gives an empty list.
			for (int count = 0, l = 0; count < maxTrash && l < maxTrash * 3; l++)
			{
				int randomTrash = Random.Range(0, probability.Count);
				int randomPlace = Random.Range(0, maxTrash);
				if (res.FindIndex(x => x.Place == randomPlace) == -1)
				{
					DefaultNamespace.Survival.Islands.TrashForIsland trashForIsland =
						new DefaultNamespace.Survival.Islands.TrashForIsland(probability[randomTrash], randomPlace);
					res.Add(trashForIsland);
					count++;
				}
			}

			return res;
		}

		/// <summary>
		/// Builds three containers from the open-chest prefabs at indexes 0, 1 and 3, so that array
		/// needs at least four entries.
		/// </summary>
		public List<Survival.Islands.Data.DropContainersForIsland> CreateTutorialContainers(
			Survival.Islands.Data.IslandTypes type)
		{
			string[] openChestPrefabs = _dropPrefabs.GetOpenChests();
			List<Survival.Islands.Data.DropContainersForIsland> res =
				new List<Survival.Islands.Data.DropContainersForIsland>();
			int[] indexes = new int[] {0, 1, 3};
			foreach (int index in indexes)
			{
				Survival.Islands.Data.DropContainersForIsland container =
					new Survival.Islands.Data.DropContainersForIsland();
				GameObject obj = ResourceManager.ResourceLoader.Get<GameObject>(openChestPrefabs[index]);
				container.Container = obj.GetComponent<DropContainers.DropContainerComponent>();
				res.Add(container);
			}

			return res;
		}
	}
}
