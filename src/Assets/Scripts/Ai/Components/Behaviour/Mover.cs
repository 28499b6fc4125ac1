/*
 * Moves a CharacterController toward a target point and reports when motion starts or stops to a
 * move controller. Awake caches the CharacterController and the squared stop distance, and
 * Initialize supplies the controller, speed and water check. LateUpdate first asks the controller
 * to refresh its state, then steps toward the point only while moving, unpaused and with the
 * CharacterController enabled.
 */
using Survival.Ai.Components.Interfaces;
using UnityEngine;
using Zenject;
using Survival.Signals;

namespace Survival.Ai.Components.Behaviour
{
    [RequireComponent(typeof(CharacterController))]
    public class Mover : MonoBehaviour, IMover
    {
        private const float GRAVITY = 9.8f;

        [SerializeField] private bool _waterAvoidanceOn = false;
        [Inject] private Swimming _swimming;
        [SerializeField] private float _speed = 1;
        [SerializeField] private float _minDistance = 1;
        private ICheck _waterAvoidance;

        private CharacterController _character;
        private IMoveController _controller;
        private float _minSqrDistance;

        private bool _inMove;
        private Vector3 _point;
        private bool _pause;

        public void Initialize(IMoveController controller, float speed)
        {
            _controller = controller;
            _speed = speed;
            _waterAvoidance = new Checkers.WaterAvoidance(gameObject, _swimming);
        }

        private void LateUpdate()
        {
            _controller.CheckMoveActity();

            // Disabling the CharacterController elsewhere halts movement here without changing
            // _inMove.
            if (_pause || !_inMove || !_character.enabled)
            {
                return;
            }

            Move();
        }


        protected void Awake()
        {
            _character = GetComponent<CharacterController>();

            _minSqrDistance = _minDistance * _minDistance;
        }

        private void Move()
        {
            Vector3 point = _point;

            Vector3 dist = point - transform.position;
            // True when the target is nearer than _minDistance. With _minDistance 1, a target 0.8
            // away gives 0.64 < 1 and motion stops.
            bool out_range = Vector3.SqrMagnitude(dist) < _minSqrDistance;
            SetMotion(!out_range);

            if (out_range)
            {
                return;
            }

            // Gravity is a fixed downward velocity added on every step, not accumulated, which
            // keeps the controller pressed down.
            dist = dist.normalized * _speed + Vector3.down * GRAVITY;
            // The look target uses this object's own height, so the body only turns about the
            // vertical axis.
            transform.LookAt(new Vector3(point.x, transform.position.y, point.z));
            _character.Move(dist * Time.deltaTime);
        }

        private void SetMotion(bool inMove)
        {
            if (_inMove != inMove)
            {
                _inMove = inMove;
                _controller.InMove = _inMove;
            }
        }

        public Vector3 Point
        {
            set
            {
                // Motion is decided from the water check before the new point is stored. With
                // avoidance off, any new point starts motion.
                SetMotion(!_waterAvoidanceOn || _waterAvoidance.Check());
                _point = value;
            }
        }

        public bool Pause
        {
            set
            {
                _pause = value;
                // Unpausing does not restart motion; it resumes only after a new Point is set.
                if (_pause && _inMove)
                {
                    SetMotion(false);
                }
            }
        }
    }

}
