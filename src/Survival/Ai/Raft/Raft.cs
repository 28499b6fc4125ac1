/*
 * Places a raft behind the player, tweens it toward the player with DOTween, then sinks and hides
 * it. Initialiaze positions and activates the raft. Move runs the approach and invokes the
 * callback when it ends. Destroy lowers the raft by _depthForSink and then deactivates it,
 * clearing IsMove so Initialiaze can place it again.
 */
using System;
using UnityEngine;
using DG.Tweening;

namespace Survival.Ai.Raft
{
	public class Raft : MonoBehaviour
	{
		[SerializeField] private float _startDistanceFromPlayer;
		[SerializeField] private float _endDistanceFromPlayer;
		[SerializeField] private float _timeForMoved;

		[SerializeField] private float _depthForSink;
		[SerializeField] private float _timeToSink;

		[Header("Enemies")]
		[SerializeField] private GameObject[] _enemiesPrefab;

		private bool IsMove;

		private Vector3 _endPosition;

		public void Initialiaze(Vector3 playerPosition)
		{
			if (IsMove) return;

			IsMove = false;
			// Both points lie along the negative z axis from the player, 0.75 below it; with start
			// 20 and end 5 the raft travels 15 units toward the player.
			_endPosition = playerPosition + Vector3.back * _endDistanceFromPlayer + new Vector3(0, -0.75f, 0);
			gameObject.transform.position = playerPosition + Vector3.back * _startDistanceFromPlayer + new Vector3(0, -0.75f, 0);

			gameObject.SetActive(true);
		}

		public void Move(Action endMove)
		{
			IsMove = true;
			transform.DOMove(_endPosition, _timeForMoved).OnComplete(endMove.Invoke);
		}

		public void Destroy()
		{
			transform.DOMove(transform.position + new Vector3(0, -_depthForSink, 0), _timeToSink).OnComplete(() =>
			{
				IsMove = false;
				gameObject.SetActive(false);
			});
		}

		public Vector3 GetPosition()
		{
			return transform.position;
		}
	}
}
