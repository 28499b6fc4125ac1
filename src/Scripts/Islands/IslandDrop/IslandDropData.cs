/*
 * Stores per-island drop settings in a downloadable ScriptableObject: the maximum amount of each
 * resource type, and the drop container types. Both lookups match the island index string exactly,
 * and when it is missing they log an error and use the first list entry. The resource lookup falls
 * back to that island's first resource entry in the same way.
 */
using System;
using System.Collections.Generic;
using DefaultNamespace;
using DropContainers;
using Markers;
using Survival.Islands.ResOnIsland.Model;
using Survival.Models;
using UnityEngine;
using UnityEngine.Serialization;

namespace Survival.Islands.IslandDrop
{ 
	[CreateAssetMenu(menuName = "Islands/IslandDrop", fileName = "IslandDrop")]
	public class IslandDropData : DownloadableScriptableObject
	{
		/// <summary>
		/// FormerlySerializedAs keeps data that was saved under the field name "_list".
		/// </summary>
		[FormerlySerializedAs("_list")] [SerializeField]
		
		private List<IslandDropModel> _list;
		
		/// <summary>
		/// A missing island uses _list[0], and a missing type uses that island's Res[0], so the
		/// result can belong to another island or type. Both fallbacks index the lists directly.
		/// </summary>
		public int GetMaxResByType(string islandIndex, ResType type)
		{
			IslandDropModel currentIslandData = _list.Find(x => x.IslandIndex == islandIndex);
			if (currentIslandData == null)
			{
				Debug.LogError(" не задано значение для острова " + islandIndex + 
				               " в таблице IslandDrop, будет использовать значение для 1.1");
				currentIslandData = _list[0];
			}

			IslandDropModel.EnvieronmentRes res = currentIslandData.Res.Find(x => x.ResType == type);
			if (res == null)
			{
				Debug.LogError("не задано значение типа ресурсов " + type + " для острова " +
				               islandIndex + " в таблице IslandDrop, будет использовать первое");
				res = currentIslandData.Res[0];
			}

			return res.ResAmount;
			
		}
		
		/// <summary>
		/// Returns the island's own list, not a copy, so callers that change it change the asset's
		/// data.
		/// </summary>
		public List<TypeDropContainers> GetDropContainers(string islandIndex)
		{
			IslandDropModel currentIslandData = _list.Find(x => x.IslandIndex == islandIndex);
			if (currentIslandData == null)
			{
				Debug.LogError("не заданы дропконтейнеры для острова " + islandIndex +
				               " в таблице IslandDrop, будет использовать значение для 1.1");
				currentIslandData = _list[0];
			}

			return currentIslandData.DropContainers;
		}
	}

	[Serializable]
	public class IslandDropModel
	{
		public string IslandIndex;

		public List<EnvieronmentRes> Res;
		
		public List<TypeDropContainers> DropContainers;
		
		/// <summary>
		/// Starts with empty resource and container lists, so a new entry has no amounts until
		/// values are added.
		/// </summary>
		public IslandDropModel(string islandIndex)
		{
			IslandIndex = islandIndex;
			Res = new List<EnvieronmentRes>();
			DropContainers = new List<TypeDropContainers>();
		}
		
		[Serializable]
		public class EnvieronmentRes
		{
			public ResType ResType;
			public int ResAmount;
			
			/// <summary>
			/// The amount starts at 0, so lookups for this type return 0 until it is set.
			/// </summary>
			public EnvieronmentRes(ResType resType)
			{
				ResType = resType;
				ResAmount = 0;
			}
			
			public EnvieronmentRes(ResType resType, int resAmount)
			{
				ResType = resType;
				ResAmount = resAmount;
			}
		}
	}
}
