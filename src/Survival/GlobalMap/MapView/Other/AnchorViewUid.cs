using UnityEngine;

namespace Survival.GlobalMap.MapView.Other
{
	/// <summary>
	/// Компонент для якорей для получения информации с карты
	/// </summary>
	public class AnchorViewUid : MonoBehaviour
	{
		public AnchorViewUid()
		{
		}
		
		public int Anchor;
	}
}
