/*
 * Tags an object with its resource type and a tool string that is hidden from the Inspector.
 */
using Survival.Islands.ResOnIsland.Model;
using UnityEngine;

namespace Survival.Islands.ResOnIsland
{
	public class ResOnIslandComponentMarker : MonoBehaviour
	{
		public ResType Type;

		[HideInInspector]
		public string Tool;
	}
}
