/*
 * Flashes one of four screen-edge overlays according to where damage came from relative to the
 * player. UIZoneDamage flattens the player's facing and the direction to the damage point onto the
 * ground plane. It picks front, side or back by the angle between them, and for a side it uses the
 * sign of a 2D cross product. The chosen UIAlphaDecaying adds to its alpha and fades out over one
 * second.
 */
using Acme.Helpers;
using DG.Tweening;
using Survival.Views;
using UnityEngine;
using Zenject;

namespace Survival.Widgets
{
    [RequireComponent(typeof(CanvasGroup))]
    public class UIAlphaDecaying : MonoBehaviour {
        private CanvasGroup _widget;
        #region MonoBehaviour
        DG.Tweening.Sequence _sequence;

        private void Awake() {
            _widget = GetComponent<CanvasGroup>();
            _widget.alpha = 0;
            gameObject.Deactivate();
        }
        #endregion

        // Shows the flash at the given strength (added to what is left of the last one), then fades it out.
        public void Act(float amount) {
            if (_widget == null) gameObject.Activate(); // the first activation runs Awake, which hides the flash
            gameObject.Activate();
            // Killing the running fade stops its completion callback from hiding the object during
            // the new flash.
            _sequence?.Kill();
            // For example, 0.3 left plus 0.5 gives 0.8, and 0.9 plus 0.5 is clamped to 1.
            _widget.alpha = Mathf.Clamp01(_widget.alpha + amount);
            _sequence = DOTween.Sequence().Append(_widget.DOFade(0f, 1f)).OnComplete(() => gameObject.Deactivate());
        }
    }

    public class UIZoneDamage : MonoBehaviour
    {
        [Inject] private Movement _player;
        [SerializeField] private UIAlphaDecaying _zoneFront;
        [SerializeField] private UIAlphaDecaying _zoneBack;
        [SerializeField] private UIAlphaDecaying _zoneRight;
        [SerializeField] private UIAlphaDecaying _zoneLeft;

        private float _angle;
        private Vector3 _forward;
        private Vector3 _direction;

        public void Act(float amount, Vector3 damage)
        {
            _forward = new Vector3(_player.transform.forward.x,0,_player.transform.forward.z);
            _direction = (damage - _player.transform.position).normalized;
            _direction.Set(_direction.x, 0f, _direction.z);
            
            _angle = Vector3.Angle(_forward, _direction);

            // The angle runs from 0 to 180: up to 45 is front, up to 135 is a side, and anything
            // beyond is back.
            if (_angle <= 45)
            {
                _zoneFront.Act(amount);
            }
            else if (_angle <= 135)
            {
                if (LeftOrRight(_direction, _forward) > 0)
                    _zoneRight.Act(amount);
                else
                    _zoneLeft.Act(amount);
            }
            else
            {
                _zoneBack.Act(amount);
            }
        }
        
        private static float LeftOrRight(Vector3 a, Vector3 b) {
            // A positive result means the direction lies to the right of forward. Forward (0, 0,
            // 1) and direction (1, 0, 0) give 1*1 - 0*0 = 1, so the right zone flashes.
            return (a.x)*(b.z) - (a.z)*(b.x);
        }

    }
}
