/*
 * Gives an enemy's damage view a map marker that launches an attack through the world raycaster, a
 * once-per-second HP-restore tick, and a die animation whose completion callback runs when the
 * matching game timer ends. RestoreHP arms the tick that LateUpdate polls each frame.
 * StartDieAnimation starts a timer and keeps its id in _idDie. OnEndDieAnimation, subscribed in
 * Start and removed in OnDisable, compares every ended timer's id against _idDie. The marker is
 * built once and announced through _listenMarker, then withdrawn through _unlistenMarker.
 */
using System;
using DamageSystem;
using Markers.Models;
using Survival.Widgets.UI.Controll;
using Zenject;
using UnityEngine;
using Acme.Utils;
using Installers;

namespace Survival.Ai.Enemy
{
    public class BaseDamageableView : DamageView
    {
        [Inject] protected GameTimer _gameTimer;
        [Inject] protected EndGameTimer _endGameTimer;
        
        /// <summary>
        /// Absolute Time.time at which restoring ends; zero means no restore is running.
        /// </summary>
        protected float _timeForRestoreHP;
        protected Action<bool> _restoreHP;
        /// <summary>
        /// Time of the last restore tick, reset to the current time whenever a tick fires.
        /// </summary>
        protected float _startTimeRestoreHP;

        protected Marker _markerForEnemy;
        /// <summary>
        /// Id returned by _gameTimer.Start for the die animation; only a timer end carrying this id
        /// runs _dieAnimation.
        /// </summary>
        protected int _idDie;
        private Action _dieAnimation;
        
        protected UIGameWorldRaycast _caster;

        /// <summary>
        /// Keeps Start and OnDisable from subscribing twice or unsubscribing without a
        /// subscription.
        /// </summary>
        private bool _isListen;

        public virtual void OnDie()
        {
            
        }


        public virtual void CreateEnemyMarker(bool pulse)
        {
            // The marker is built only once, so while one exists a later call does nothing and its
            // pulse argument is ignored.
            if (_markerForEnemy == null)
            {
                // The marker id joins the model uid with the instance id, so two enemies of the
                // same model get distinct markers; the click callback attacks only if Start found
                // a raycaster.
                _markerForEnemy = new Marker(_model.Uid + gameObject.GetInstanceID(), _model.MarkerIcon, transform.position, 0.1f,
                    new Color32(212, 24, 24, 255), new Color32(212, 24, 24, 255), pulse, 0.66f, () =>
                    {
                        if (_caster)
                        {
                            _caster.AttackEnemy(this);
                        }
                    });
                _markerForEnemy.NewRomb = "Romb";
                _listenMarker.Fire(_markerForEnemy);
            }
        }


        public void DestroyEnemyMarker()
        {
            if (_markerForEnemy != null)
            {
                _unlistenMarker.Fire(_markerForEnemy);
                // Clearing the field lets CreateEnemyMarker build a fresh marker later.
                _markerForEnemy = null;
            }
        }

        public void RestoreHP(float timeForRestoreToFull, Action<bool> restore)
        {
            Debug.Log("RESTORE HP");
            // Turns the duration into an absolute end time: called at Time.time 10 with 5, the end
            // is 15, so LateUpdate calls restore(false) on ticks near 11 to 14 and restore(true)
            // on the first tick at or past 15.
            _timeForRestoreHP = timeForRestoreToFull + Time.time;
            _startTimeRestoreHP = Time.time;
            _restoreHP = restore;
        }

        public void StopRestoreHP()
        {
            // Zero makes LateUpdate skip ticking without invoking the callback.
            _timeForRestoreHP = 0;
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();
            
            ScaleMarker(_markerForEnemy, Vector3.up);

            if (_timeForRestoreHP > 0)
            {
                float tick = Time.time - _startTimeRestoreHP;
                // At most one tick per frame, and only after a full second; the next second is
                // counted from this frame's time.
                if (tick >= 1)
                {
                    _startTimeRestoreHP = Time.time;
                    // Final tick: the end time is reached, ticking stops and the callback gets
                    // true; all earlier ticks pass false.
                    if (_startTimeRestoreHP >= _timeForRestoreHP)
                    {
                        _timeForRestoreHP = 0;
                        _restoreHP.Invoke(true);
                    }
                    else
                    {
                        _restoreHP.Invoke(false);
                    }
                }
            }
        }

        public void StartDieAnimation(string uid, float delay, Action endAnimation = null)
        {
            Animator animator = GetComponent<Animator>();
            if (animator != null)
            {
                animator.SetTrigger(uid);
            }

            // Without a callback only the trigger is set and no timer starts, so _idDie keeps its
            // previous value.
            if (endAnimation != null)
            {
                _idDie = _gameTimer.Start(delay,true);
                _dieAnimation = endAnimation;
            }
        }

        void Start()
        {
            _caster = FindObjectOfType<UIGameWorldRaycast>();

            // Unity calls Start only once per component, so re-enabling after OnDisable does not
            // subscribe again.
            if (_isListen)
            {
                return;
            }
            
            _endGameTimer.Listen(OnEndDieAnimation);
            _isListen = true;
        }

        void OnDisable()
        {
            if (!_isListen)
            {
                return;
            }
            
            _endGameTimer.Unlisten(OnEndDieAnimation);
            _isListen = false;
        }
        
        private void OnEndDieAnimation(int index)
        {
            // Every ended game timer reaches this handler, so timers other than the die
            // animation's are ignored.
            if (index != _idDie)
            {
                return;
            }

            if (_dieAnimation != null && gameObject != null)
            {
                _dieAnimation.Invoke();
            }
        }
    }
}
