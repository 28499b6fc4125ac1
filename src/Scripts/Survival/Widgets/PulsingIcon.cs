/*
 * Pulses a sprite's scale with a DOTween sequence. Pulse grows it to 1.2 and back, and UnPulse
 * shrinks it to 0.9 and back, each half taking half the duration. _playing blocks new pulses until
 * the sequence's completion calls Reset.
 */
using DG.Tweening;
using UnityEngine;

namespace Survival.Widgets {
    public class PulsingIcon : MonoBehaviour {
        [SerializeField]
        private Transform _sprite;
        private float _duration;
        private bool _playing;
        private Sequence _tween;

        public void Pulse (float value) {
            if (_playing) {
                return;
            }

            _playing = true;
            // The duration is at least 0.25 s. Pulse(0.1) runs 0.125 s out and 0.125 s back.
            _duration = Mathf.Max (0.25f, value);

            _tween = DOTween.Sequence ()
                            .Append (_sprite.DOScale (1.2f, _duration / 2).SetEase (Ease.InExpo))
                            .Append (_sprite.DOScale (1f, _duration / 2).SetEase (Ease.OutExpo).OnComplete (Reset));
        }

        public void UnPulse (float value) {
            if (_playing) {
                return;
            }

            _playing = true;
            _duration = Mathf.Max (0.25f, value);

            _tween = DOTween.Sequence ()
                            .Append (_sprite.DOScale (0.9f, _duration / 2).SetEase (Ease.InExpo))
                            .Append (_sprite.DOScale (1f, _duration / 2).SetEase (Ease.OutExpo).OnComplete (Reset));
        }

        public void Kill () {
            _tween.Kill ();
        }

        public void Reset () {
            _playing = false;
        }
    }
}
