/*
 * On each enable, stops running tweens, resets the scale to _scale, and loops a DOTween scale to 6
 * over _duration, 9999 times, using the curve as easing.
 */
using DG.Tweening;
using UnityEngine;

namespace Survival.Widgets {
    public class MapSelectionCircle : MonoBehaviour {
        [SerializeField] private AnimationCurve _animation;
        [SerializeField] private float _duration;
        [SerializeField] private float _scale = 0.9f;

        public void OnEnable()
        {
	        transform.DOKill();
	        transform.localScale = new Vector3(_scale, _scale, _scale);
	        transform.DOScale(6, _duration).SetEase(_animation).SetLoops(9999);
        }
    }
}
