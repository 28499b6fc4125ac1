/*
 * Ranged spider controller. Like the melee brain, it wires together the animator, health, mover,
 * locator and attacker, but it moves from the start, wanders through a WalkerRandom component and
 * keeps its range attacker enabled. Locate stops it only when the located target is within
 * spitting range, and animator states only ever pause its mover, never resume it.
 */
using Survival.Ai.Components;
using Survival.Ai.Components.Behaviour;
using Survival.Ai.Components.Interfaces;
using Survival.Ai.Enemy.Interfaces;
using Survival.Ai.Enemy.Models;
using UnityEngine;

namespace Survival.Ai.Spider {
    public class SpittingSpiderBrain : IEnemyController, IMoveController, ILocatorController, INavigatorController,
        IAlive, IPause, IDamage,
        IDestroy {
        private GameObject _gameObject;

        private AnimatorManager _animator;
        private IMortal _mortal;
        private IMover _mover;
        private WalkerRandom _walker;
        private ILocator _locator;
        private IAttacker _attacker;
        private int _stateAnimator;
        private EnemyModel _model;
        private bool _pause;
        private bool _inMove;
        private bool _locate;
        private Vector3 _locateTarget;

        public SpittingSpiderBrain(GameObject spider, EnemyModel model) {
            _model = model;
            Alive = true;

            _gameObject = spider;

            _animator = new AnimatorManager(spider);
            _mortal = _gameObject.GetComponent<IMortal>();
            _mortal.Initialize(_animator, _model.MaxHP);

            _mover = _gameObject.GetComponent<IMover>();
            _mover.Initialize(this, _model.MovementSpeed);
            _mover.Pause = false;
            _walker = _gameObject.GetComponent<WalkerRandom>();
            // The walker receives this brain together with the model's walk radius and interval.
            _walker.Initialize(this, _model.WalkRadius, _model.WalkInterval);

            _locator = _gameObject.GetComponent<ILocator>();
            _locator.InitializeLocator(this, _model.PlayerDetectionRadius);
            _locator.Pause = false;

            _attacker = _gameObject.GetComponent<RangeAttacker>();
            _attacker.Initialize(this, _animator, _model, 1f);
            _attacker.SetEnable(true);
        }

        public bool Alive { get; private set; }

        public bool Pause {
            set {
                _pause = value;
                _mover.Pause = _pause;
                _animator.Pause = _pause;
                _attacker.Pause = _pause;
                _locator.Pause = _pause;
            }
        }

        public bool InMove {
            set {
                _inMove = value;
                _animator.Move = _inMove;
            }
        }

        public bool Locate {
            set {
                if (value) {
                    // Compares squared distances to avoid a square root: with RangeSpitting 5, a
                    // target 4 units away gives 16 < 25 and pauses the mover. It uses the last
                    // LocateTarget value and runs on every true value, before the change check
                    // below.
                    _mover.Pause = (_gameObject.transform.position - _locateTarget).sqrMagnitude <
                                   _model.RangeSpitting * _model.RangeSpitting;
                }

                if (_locate == value) {
                    return;
                }

                _locate = value;


                // Losing the target always resumes movement.
                if (!_locate) {
                    _mover.Pause = false;
                }
            }
        }

        public Vector3 Point {
            // Sets the mover destination without changing the stored target that Locate checks.
            set { _mover.Point = value; }
        }

        public Vector3 LocateTarget {
            set {
                _locateTarget = value;
                // Stores the target for the range check and also sends the mover toward it.
                _mover.Point = _locateTarget;
            }
        }


        public bool Damage(float damage) {
            _mover.Pause = true;
            Alive = !_mortal.Damage(damage);
            return !Alive;
        }

        public void Destroy() {
            _mortal.Destroy();
        }


        public void CheckMoveActity() {
            if (_pause) {
                return;
            }

            var state = _animator.GetState();
            if (_stateAnimator == state.GetHashCode()) {
                return;
            }

            _stateAnimator = state.GetHashCode();
            // Unlike SpiderBrain, other states leave the mover as it is, so it resumes only
            // through Locate or Pause.
            if (state.IsName("Attack") || state.IsName("Get hit")) {
                _mover.Pause = true;
            }
        }
    }
}
