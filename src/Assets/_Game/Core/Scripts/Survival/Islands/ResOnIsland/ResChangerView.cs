/*
 * Act hides the single serialized element; calling it again leaves it hidden.
 */
using UnityEngine;

namespace Survival.Islands.ResOnIsland
{
	public class ResChangerView : MonoBehaviour
	{
		[SerializeField]
		private GameObject _disableElement;

		public void Act()
		{
			_disableElement.SetActive(false);
		}
	}
}
