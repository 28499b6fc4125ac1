/*
 * Moves the object around its points in a loop: each move turns toward the next point over 0.8
 * seconds, travels at a constant 35 units per second and chains the next move on completion,
 * wrapping after the last point.
 */
using DG.Tweening;
using UnityEngine;

namespace Survival.GlobalMap.MapView.Other
{
	/// <summary>
	/// Это весело, но не по делу
	/// Акулы ездят по кругу
	/// </summary>
	public class SharkFun : MonoBehaviour
	{
		public SharkFun()
		{
		}
		
		[SerializeField] private Transform[] _points;
		private int _currentPoint = -1;
		
	
		private void Start()
		{
			MoveShark();
		}

		private void MoveShark()
		{
			_currentPoint++;

			if(_currentPoint>= _points.Length)
			{
				_currentPoint = 0;
			}
			
			float distance = (_points[_currentPoint].position - transform.position).magnitude;
			 
			transform.DOLookAt(_points[_currentPoint].position,.8f);
			transform.DOMove(_points[_currentPoint].position,distance /35f).OnComplete(MoveShark).SetEase(Ease.Linear);
		}
	}
}
