/*
 * Rotates the object around z to _angle over two seconds, waits one more second and then
 * deactivates it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;

namespace Survival.Islands.ResOnIsland
{
	public class ResAnimator : MonoBehaviour
	{
		[SerializeField]
		private float _angle;

		public void Show()
		{
			transform.DORotate(new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, _angle), 2f)
				.SetEase(Ease.Flash)
				.OnComplete(OnEndAnim);
		}

		private void OnEndAnim()
		{
			DOVirtual.DelayedCall(1f, OnEndPause);
		}
		
		private void OnEndPause()
		{
			// Unity's overloaded null check skips objects that were destroyed during the delay.
			if (this == null || gameObject == null) return;
			gameObject.SetActive(false);
		}
	}
}
