/*
 * An empty marker component that identifies fishing-rod objects.
 */
using UnityEngine;

namespace Survival.Components.Tags
{
	public class FishingRodTag : MonoBehaviour
	{
	}
}
