using UnityEngine;

namespace Survival.GlobalMap.MapView.Other
{
	/// <summary>
	/// Компонент для идентификации в пути
	/// </summary>
	public class PathMarker : MonoBehaviour
	{
		public PathMarker()
		{
		}
	}
}
