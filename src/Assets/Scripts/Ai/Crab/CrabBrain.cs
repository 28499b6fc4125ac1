/*
 * Coordinates a crab's components. The constructor finds and initializes the health, mover, random
 * walker, persecutor and melee attacker on the crab object, passing itself as their controller.
 * The crab wanders until its first damage, then switches to chasing and attacking. Death pauses
 * movement and disables attacks. The mover calls CheckMoveActity on every frame, and that call
 * pauses movement during the attack and hit animations.
 */
using Survival.Ai.Components;
using Survival.Ai.Components.Interfaces;
using Survival.Ai.Enemy.Interfaces;
using Survival.Ai.Enemy.Models;
using UnityEngine;

namespace Survival.Ai.Crab
{
    public class CrabBrain : IEnemyController, IMoveController, INavigatorController, IAlive
    {
        private GameObject _gameObject;
        private AnimatorManager _animator;
        private IMortal _mortal;
        private IMover _mover;
        private Components.Behaviour.WalkerRandom _walker;
        private Components.Behaviour.Persecutor _persecutor;
        private IAttacker _attackerBase;
        private int _stateAnimator;
        private bool _pause;
        private bool _inMove;
        private Vector3 _point;

        public CrabBrain(GameObject crab, EnemyModel model)
        {
            Alive = true;
            _gameObject = crab;

            _animator = new AnimatorManager(crab);

            _mortal = crab.GetComponent<IMortal>();
            _mortal.Initialize(_animator, model.MaxHP);

            _mover = crab.GetComponent<IMover>();
            _mover.Initialize(this, model.MovementSpeed);

            _walker = crab.GetComponent<Components.Behaviour.WalkerRandom>();
            _walker.Initialize(this, model.WalkRadius, model.WalkInterval);

            _persecutor = crab.GetComponent<Components.Behaviour.Persecutor>();
            _persecutor.Initialize(this, 1);

            _attackerBase = crab.GetComponent<Components.Behaviour.MeleeAttacker>();
            _attackerBase.Initialize(this, _animator, model, 1);
            // The attacker stays off until the first hit.
            _attackerBase.SetEnable(false);
        }

        public bool Alive { get; private set; }

        public bool Pause
        {
            set
            {
                _pause = value;
                _mover.Pause = _pause;
                _animator.Pause = _pause;
                _attackerBase.Pause = _pause;
            }
        }

        public bool InMove
        {
            set
            {
                _inMove = value;
                _animator.Move = _inMove;
            }
        }

        public Vector3 Point
        {
            set
            {
                _point = value;
                _mover.Point = _point;
            }
        }

        public bool Damage(float damage)
        {
            // The walker's enabled flag marks the first hit, because it is switched off here and
            // never turned back on.
            if (_walker.enabled)
            {
                _walker.enabled = false;
                // Setting the point to the current position makes the mover find itself within
                // range on its next step and stop.
                Point = _gameObject.transform.position;
                _persecutor.enabled = true;
                _attackerBase.SetEnable(true);
                _animator.Alarm = true;
            }

            // Mortal returns true on a killing hit. Then Alive turns false, movement pauses and
            // attacks stop, and true is returned only in that case.
            Alive = !_mortal.Damage(damage);
            _mover.Pause = !Alive;
            _attackerBase.SetEnable(Alive);

            return !Alive;
        }

        public void Destroy()
        {
            _mortal.Destroy();
        }

        public void CheckMoveActity()
        {
            if (_pause)
            {
                return;
            }

            var state = _animator.GetState();
            // Work happens only when the state hash differs from the last one seen.
            if (_stateAnimator == state.GetHashCode())
            {
                return;
            }

            _stateAnimator = state.GetHashCode();
            // Any other state unpauses the mover.
            _mover.Pause = state.IsName("Attack") || state.IsName("Get hit");
        }
    }
}
