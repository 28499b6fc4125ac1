/*
 * Finds a component of type T on whatever lies under the screen center of the main camera. Cast
 * uses a single raycast; SphereCast falls back to a 0.5-radius sphere cast over half the distance
 * when the ray misses, and both return null when nothing is hit.
 */
using UnityEngine;

namespace Survival.Helpers
{
	public class Caster
	{
		private readonly Camera _camera;
		private Vector3 _screenCenter = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);

		public Caster()
		{
			_camera = Camera.main;
		}

		public T SphereCast<T>(float distance, LayerMask mask) where T : Object
		{
			Ray ray = _camera.ScreenPointToRay(_screenCenter);

			if (!Physics.Raycast(ray, out RaycastHit objectHit, distance, mask))
			{
				if (!Physics.SphereCast(ray, 0.5f, out objectHit, distance * 0.5f, mask))
				{
					return null;
				}
			}

			var op = objectHit.collider.GetComponent<T>();
			return op;
		}
		
		public T Cast<T>(float distance, LayerMask mask) where T : Object
		{
			Ray ray = _camera.ScreenPointToRay(_screenCenter);

			if (!Physics.Raycast(ray, out RaycastHit objectHit, distance, mask))
			{
				return null;
			}

			var op = objectHit.collider.GetComponent<T>();
			return op;
		}
		
		
	}
}
