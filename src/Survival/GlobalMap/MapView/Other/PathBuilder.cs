/*
 * Paints a path as a row of sprites: Paint samples evenly spaced points from the inherited Path
 * and creates one SpriteRenderer object per point under Parrent, and Clear destroys those
 * children.
 */
using Helpers.Bezier;
using UnityEngine;

namespace Survival.GlobalMap.MapView.Other
{
	/// <summary>
	/// Решает проблему длины пути.
	/// </summary>
	public class PathBuilder : PathCreator
	{
		public PathBuilder()
		{
		}
		
		public Sprite Image;
		
		public Transform Parrent;
		
		[Header("Paint settings")]
		public float Spacing = .1f;
	
		public float Size = 1f;
		
		public float Resolution = 1f;

		public override void Paint()
		{
			Vector2[] points = Path.CalculateEvenlySpacedPoints(Spacing, Resolution);
		
			foreach (Vector2 point in points)
			{
				GameObject gameObject = new GameObject("Point", typeof(SpriteRenderer));

				gameObject.transform.SetParent(Parrent);
				
				gameObject.GetComponent<SpriteRenderer>().sprite = Image;

				gameObject.transform.position = point;
				gameObject.transform.localScale = Vector3.one * Size;
			}
		}

		public override void Clear()
		{
			int count = Parrent.childCount;
			
			// DestroyImmediate removes the child at once, so deleting index 0 count times empties
			// Parrent.
			for (int i = 0; i < count; i++)
			{
				DestroyImmediate(Parrent.GetChild(0).gameObject);
			}
		}
	}
}
