/*
 * Base for per-enemy controllers that bind a spawned body's move, attack, damage-view and
 * drop-container components to a cloned enemy model and drive a step sequence. Initialiaze must
 * run before StartEnemy: it fetches the components, creates the health bar, sets HP to maximum and
 * subscribes to action-done and vehicle signals. Subclasses fill _sequence and implement
 * ActionStart to run the step whose Id equals _markerForSequence. Each EnemyActionDone for this
 * enemy's uid moves the marker along that step's Done, Fail or AddAction transition and calls
 * ActionStart again. DoDamage lowers HP, and at zero or below OnDie turns the body into a drop
 * container and hands it to EnemyFabric.
 */
using System.Collections.Generic;
using Acme.Analytics;
using Acme.Utils;
using Construct;
using DamageSystem.HelthBar;
using DamageSystem.HealthBar;
using DefaultNamespace.Survival.Ai.Enemy.Interfaces;
using DG.Tweening;
using DropContainers;
using Debug = UnityEngine.Debug;
using Survival.Ai.Components.Interfaces;
using Survival.Ai.Enemy;
using Survival.Ai.Enemy.Interfaces;
using Survival.Ai.Enemy.Models;
using UnityEngine;
using Survival.Signals;
using Zenject;
using Random = UnityEngine.Random;

namespace DefaultNamespace.Survival.Ai.Enemy
{
    public abstract class BaseEnemyManager : IEnemyManager, IDestroy
    {
        protected List<Step> _sequence;
        /// <summary>
        /// Holds a step Id, not a list position; StartEnemy resets it to 0.
        /// </summary>
        protected int _markerForSequence;

        protected EnemyModel _model;

        protected GameObject _obj;

        protected IEnemyMove _move;
        protected IEnemyAttack _attack;
        protected DropContainerComponent _dropContainer;
        protected BaseDamageableView _damageable;

        protected float _currentHp;
        /// <summary>
        /// Makes the counterattack analytics event fire at most once per manager.
        /// </summary>
        private bool _isAlreadyPlayerKickUs;

        protected UIHealthBarPanel _healthBar;
        /// <summary>
        /// Set by OnDie and cleared by StartEnemy; while set, further lethal damage does not run
        /// OnDie again, except for uids containing "ZombieCommando".
        /// </summary>
        protected bool ans;

        [Inject] protected EnemyActionDone _actionDone;
        [Inject] protected EnemyCreate _enemyCreate;
        [Inject] protected EnemyDestroy _enemyDestroy;
        [Inject] protected EnemyFabric _enemyFabric;
        [Inject] protected VehicleArrivedToPoint _vehicleArrivedToPoint;
        [Inject] protected AnalyticsManager _analytics;

        [Inject] private HealthBarManager _barManager;
        [Inject] protected readonly AddExpirience _addExpirience;

        public EnemyModel GetModel => _model;
        /// <summary>
        /// Same uid that move and attack receive through SetUid, so action-done signals can be
        /// routed back to this instance.
        /// </summary>
        public string GetUid => _model.Uid + _obj.GetInstanceID();
        /// <summary>
        /// The model uid, which EnemyIndex builds as "uid.level".
        /// </summary>
        public string GetTruncateUid => _model.Uid;
        public GameObject GetObject => _obj;

        public void Initialiaze(GameObject obj, EnemyModel model)
        {
            _obj = obj;
            _move = _obj.GetComponent<IEnemyMove>();
            _attack = obj.GetComponent<IEnemyAttack>();
            _damageable = obj.GetComponent<BaseDamageableView>();
            _dropContainer = obj.GetComponent<DropContainerComponent>();
            // Clone copies each field into a new model, so per-enemy changes leave the shared list
            // alone, though the clone shares the same EnemyIndex object.
            _model = model.Clone();
            _healthBar = _barManager.Create(obj);
            _currentHp = _model.MaxHP;
            Listen();
        }

        public abstract void ActionStart();

        public virtual void StartEnemy()
        {
            // Shark enemies send no fight analytics.
            if (GetTruncateUid != "Shark")
            {
                _analytics.Event("fight.start");
            }
            
            _markerForSequence = 0;
            ans = false;
            _move.SetUid(GetUid);
            _attack.SetUid(GetUid);
            _damageable.SetModel(_model);
            _enemyCreate.Fire(this);
            ActionStart();
        }

        private void Listen()
        {
            if (_attack != null)
            {
                _attack.Listen();
            }

            _actionDone.Listen(OnActionDone);
            _vehicleArrivedToPoint.Listen(OnVehicleMoved);
        }

        protected virtual void OnVehicleMoved(string name, int point)
        {
        }

        protected int ScoreDamage()
        {
            // Float Random.Range includes both ends and the cast truncates, so with 5 and 8 the
            // draw lies in 5 to 9 and yields 5 to 8, with 9 only when the draw hits the upper end
            // exactly.
            return (int) Random.Range(_model.MinDamage, _model.MaxDamage + 1);
        }

        private void OnActionDone(string uid, TypeEndAction type)
        {
            if (uid != GetUid)
            {
                return;
            }

            // -100 marks that no step matches; if Ids repeat, the last match wins.
            int index = -100;

            for (int i = 0; i < _sequence.Count; i++)
            {
                if (_sequence[i].Id == _markerForSequence)
                {
                    index = i;
                }
            }

            // An unknown marker ends the sequence: no transition and no further ActionStart.
            if (index < 0 || index >= _sequence.Count)
            {
                return;
            }

            // Any other end type leaves the marker unchanged, so ActionStart below reruns the
            // current step.
            switch (type)
            {
                case TypeEndAction.Done:
                    _markerForSequence = _sequence[index].TranstionWhenDone;
                    break;
                case TypeEndAction.Fail:
                    _markerForSequence = _sequence[index].TranstionWhenFail;
                    break;
                case TypeEndAction.AddAction:
                    _markerForSequence = _sequence[index].TranstionWhenAddAction;
                    break;
            }

            ActionStart();
        }

        protected virtual void OnDie()
        {
            ans = true;
            _dropContainer.enabled = true;
            // Layer and tag switch the body into a drop container that other code can find.
            _obj.layer = LayerMask.NameToLayer("DropContainer");
            _obj.tag = "DropContainer";
            _enemyDestroy.Fire(this);
            _damageable.OnDie();
            _addExpirience.Fire(GetModel.Exp);
            // Uses EnemyFabric.Destroy's default player flag, which counts a kill and destroys the
            // whole instantiated body.
            _enemyFabric.Destroy(_obj);
            _attack.Unlisten();
        }

        /// <summary>
        /// EnemyFabric calls this when it removes the manager; the damage view handles the pickup.
        /// </summary>
        public void Destroy()
        {
            _damageable.OnPickup();
        }        

        public virtual void DoDamage(float damage)
        {
            if (GetTruncateUid != "Shark" && !_isAlreadyPlayerKickUs)
            {
                _isAlreadyPlayerKickUs = true;
                _analytics.Event("fight.counterattack");
            }

            _currentHp -= damage;
            // Example: HP 10 taking 12 gives -2, so OnDie runs; a second lethal hit runs it again
            // only for ZombieCommando uids.
            if (_currentHp <= 0 && (!ans||GetTruncateUid.Contains("ZombieCommando")))
            {
                D.Plain("[BaseEnemyManager] Enemy DIE!!!").Green.Log();
                OnDie();
            }
            else
            {
                // At 99% or more HP the value snaps to full and the bar is hidden three seconds
                // later; with maximum 100, 99.5 becomes 100. Negative damage heals through this
                // branch.
                if (_currentHp >= _model.MaxHP * 0.99f)
                {
                    _currentHp = _model.MaxHP;
                    DOVirtual.DelayedCall(3, () =>
                    {
                        _healthBar.AvailableToShow = false;
                        _healthBar.Show(false);
                    });
                }

                var normalizedValue = _currentHp / _model.MaxHP;
                _healthBar.SetNormalizedValue(normalizedValue);
                _healthBar.AvailableToShow = true;
                // Only positive damage triggers the hit reaction, so heals and zero damage stay
                // silent.
                if (damage > 0) _damageable.OnDamage();
            }
        }

        public virtual void Pause()
        {
            if (_move != null)
            {
                _move.Pause();
            }

            if (_attack != null)
            {
                _attack.Pause();
            }
        }

        public virtual void Resume()
        {
            if (_move != null)
            {
                _move.Resume();
            }

            if (_attack != null)
            {
                _attack.Resume();
            }
        }

        /// <summary>
        /// Converts the body to a drop container like OnDie, but also disables movement colliders
        /// and fires the destroy signal without granting experience or calling EnemyFabric.
        /// </summary>
        protected void MakeDropContainer()
        {
            _dropContainer.enabled = true;
            _obj.layer = LayerMask.NameToLayer("DropContainer");
            var moveCollider = _obj.transform.Find("MoveCollider");
            if (moveCollider != null)
            {
                moveCollider.GetComponent<CapsuleCollider>().enabled = false;
            }

            var characterController = _obj.GetComponent<CharacterController>();
            if (characterController != null)
            {
                characterController.enabled = false;
            }

            _enemyDestroy.Fire(this);
        }
    }
}
