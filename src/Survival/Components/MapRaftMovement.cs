/*
 * Loops a raft up to _height and back to the world origin: each Update with no sequence playing
 * starts one, and its completion calls Reset so the next Update starts another.
 */
using DG.Tweening;
using UnityEngine;

namespace Survival.Components
{
	public class MapRaftMovement : MonoBehaviour
	{
		[SerializeField]
		private float _duration;
		private bool _playing;
		private Sequence _move;
		[SerializeField] float _height;

		void Update()
		{
			if (_playing)
				return;

			_playing = true;

			_move = DOTween.Sequence()
									.Append(gameObject.transform.DOMove(new Vector3(0, _height, 0), _duration).SetEase(Ease.InCubic))
									.Append(gameObject.transform.DOMove(new Vector3(0, 0,0), _duration).SetEase(Ease.OutCubic))
									.OnComplete(Reset); 
		}

		public void Reset()
		{
			_playing = false;
		}
	}
}
