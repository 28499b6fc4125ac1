/*
 * On each enable, restarts a linear DOTween move along local Z, _length units from the current
 * position over _duration, looping 9999 times.
 */
using DG.Tweening;
using UnityEngine;

namespace Survival.Widgets {
    public class MapCloud : MonoBehaviour {
        [SerializeField] private float _duration;
        private float _zStart;
        [SerializeField] private float _length = 50;

        public void OnEnable()
        {
	        // Rewinding before killing puts the transform back at a previous tween's start, so the
	        // start Z does not drift between enables.
	        transform.DORewind();
	        transform.DOKill();
	        var pos = transform.localPosition;
	        _zStart = pos.z;
	        transform.localPosition = pos;
	        transform.DOLocalMoveZ(_zStart + _length, _duration). SetEase(Ease.Linear).SetLoops(9999);
        }
    }
}
