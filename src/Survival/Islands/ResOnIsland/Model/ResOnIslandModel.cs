/*
 * Serializable entry that pairs an island index string with its resources and shown item names.
 * The constructor sets Resources to an empty list but leaves ShowItems null.
 */
using System;
using System.Collections.Generic;
using Survival.Ai.Enemy.Models;
using UnityEngine;

namespace Survival.Islands.ResOnIsland
{
	[Serializable]
	public class ResOnIslandModel
	{
		public string IslandIndex;
		public List<Model.Res> Resources;
		public List<string> ShowItems;

		public ResOnIslandModel(string islandIndex)
		{
			IslandIndex = islandIndex;
			Resources = new List<Model.Res>();
		}
	}
}
