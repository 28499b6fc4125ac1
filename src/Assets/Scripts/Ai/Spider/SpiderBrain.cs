/*
 * Melee spider controller that wires together the animator, health, mover, locator and melee
 * attacker of one object. It starts with the mover paused and only the locator running. Locate
 * switches on the attack and the alarm animation and pauses the mover, and animator state changes
 * pause or resume the mover again. Pause fans one flag out to all four components.
 */
using Survival.Ai.Components;
using Survival.Ai.Components.Behaviour;
using Survival.Ai.Components.Interfaces;
using Survival.Ai.Enemy.Interfaces;
using Survival.Ai.Enemy.Models;
using UnityEngine;

namespace Survival.Ai.Spider {
    public class SpiderBrain : IEnemyController, IMoveController, ILocatorController, IAlive, IPause, IDamage,
        IDestroy {
        private GameObject _gameObject;

        private AnimatorManager _animator;
        private IMortal _mortal;
        private IMover _mover;
        private ILocator _locator;
        private IAttacker _attacker;
        private int _stateAnimator;
        private bool _pause;
        private bool _inMove;
        private bool _locate;

        public SpiderBrain(GameObject spider, EnemyModel model) {
            Alive = true;

            _gameObject = spider;

            _animator = new AnimatorManager(spider);
            _mortal = spider.GetComponent<IMortal>();
            _mortal.Initialize(_animator, model.MaxHP);

            _mover = spider.GetComponent<IMover>();
            _mover.Initialize(this, model.MovementSpeed);
            // Movement stays off until CheckMoveActity or Locate changes it.
            _mover.Pause = true;
            _locator = spider.GetComponent<ILocator>();
            _locator.InitializeLocator(this, model.PlayerDetectionRadius);
            _locator.Pause = false;

            _attacker = spider.GetComponent<MeleeAttacker>();
            _attacker.Initialize(this, _animator, model, 1f);
            _attacker.SetEnable(false);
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
                // A repeated value is ignored, so components are toggled only on a real change.
                if (_locate == value) {
                    return;
                }

                _locate = value;
                _attacker.SetEnable(_locate);
                _animator.Alarm = _locate;
                _mover.Pause = _locate;
            }
        }


        public Vector3 LocateTarget {
            set { _mover.Point = value; }
        }


        public bool Damage(float damage) {
            // The mover stops on every hit. IMortal.Damage returning true means death, so the
            // result is true when the spider died.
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
            // Only a change of animator state is acted on; the last seen hash is kept in
            // _stateAnimator, which starts at 0.
            if (_stateAnimator == state.GetHashCode()) {
                return;
            }

            _stateAnimator = state.GetHashCode();
            // Any other new state resumes the mover, even while Locate has it paused.
            _mover.Pause = state.IsName("Attack") || state.IsName("Get hit");
        }
    }
}
