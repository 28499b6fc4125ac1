using Survival.Islands.Data;
using UnityEngine;

namespace Survival.GlobalMap.MapView.Other
{
	/// <summary>
	/// На каждом маркере (стартовом и по всей карте)
	/// Для идентификации при свапе
	/// </summary>
	public class MarkerButton : MonoBehaviour
	{
		public MarkerButton()
		{
		}

		[SerializeField] private Index _index;

		public Index GetIndex()
		{
			return _index;
		}

		/// <summary>
		/// Only toggles the sprite renderers. The object, its colliders and scripts stay active.
		/// </summary>
		public void Visible(bool on)
		{
			// By default this includes this object but skips inactive children.
			var spriteRenderers = GetComponentsInChildren<SpriteRenderer>();

			foreach (var spriteRenderer in spriteRenderers)
			{
				spriteRenderer.enabled = on;
			}
		}
	}
}
