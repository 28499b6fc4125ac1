/*
 * Finds where the ray through the screen centre of the main camera meets a horizontal plane
 * snapped to the cell grid. Cast chooses the plane height from the given position and the
 * rotation's pitch, then Raycast solves the ray–plane intersection.
 */
using UnityEngine;
using Zenject;

namespace Construct.Model
{
	public class HorizontalPlane
	{
		private readonly Coordinates _coordinates;

		private readonly Camera _camera;

		public HorizontalPlane(Coordinates coordinates)
		{
			_coordinates = coordinates;
			_camera = Camera.main;
		}

		public bool Cast(Vector3 position, Quaternion rotation, out Vector3 hit)
		{
			Vector3 hitPoint;
			var angle = rotation.eulerAngles;
			// Pitch below 180 degrees snaps to the cell floor at or below the position; other
			// pitches use the floor one cell height higher.
			hitPoint = angle.x < 180 ? _coordinates.Floor(position) : _coordinates.Ceil(position);
			var normalPosition = hitPoint + Vector3.forward;
			var tangentPosition = hitPoint + Vector3.right;
			var unitRay = _camera.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0));
			// Crossing forward with right gives (0,1,0), so the plane is horizontal and its offset
			// is minus the height of hitPoint.
			var normal = Vector3.Normalize(Vector3.Cross(normalPosition - hitPoint, tangentPosition - hitPoint));
			if (Raycast(normal, -Vector3.Dot(normal, hitPoint), unitRay, out var distanceToPlane))
			{
				hit = unitRay.GetPoint(distanceToPlane);
				return true;
			}
			hit = new Vector3();
			return false;
		}
		
		/// <summary>
		/// Solves enter = (-dot(origin, n) - distance) / dot(direction, n); with origin y 3,
		/// direction y -1 and a plane at y 1, enter is -2 / -1 = 2. Rays parallel to the plane and
		/// hits behind the origin return false.
		/// </summary>
		private bool Raycast(Vector3 normal, float distance, Ray ray, out float enter)
		{
			var vdot = Vector3.Dot(ray.direction, normal);
			var ndot = -Vector3.Dot(ray.origin, normal) - distance;
			if (Mathf.Approximately(vdot, 0.0f))
			{
				enter = 0.0f;
				return false;
			}

			enter = ndot / vdot;
			return enter > 0;
		}
	}
}
