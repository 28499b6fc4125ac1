/*
 * An empty marker component that identifies hand objects.
 */
using UnityEngine;

namespace Survival.Components.Tags
{
	public class HandTag : MonoBehaviour
	{
	}
}
