/*
 * Melee weapon activity and base class for LongrangeWeapon. Act loads the item's stats from
 * WeaponModels by uid, and Hit starts an attack. It refuses while an attack timer or use is
 * pending, then starts a game timer for TimeForAttack. It also gives the arms drawer a callback
 * that raycasts from screen centre and damages the first Enemy or Default collider within range.
 * When EndGameTimer reports the matching timer id, the in-use state clears, so attacks are spaced
 * by the weapon's attack time. A successful hit wears the first matching belt cell and plays an
 * action sound.
 */
using UnityEngine;
using DamageSystem;
using Survival.Weapon.Models;
using Survival.Drawers;
using Survival.Interfaces;
using Survival.Models;
using Things.Enums;
using Things.Models;
using Zenject;
using Acme.Utils;
using Containers.Controllers;
using Installers;
using Other;

namespace Survival.Activities
{
    public class Weapon : AudioActivity, IActivity
    {
        protected readonly WeaponModels _weaponsDB;
        protected readonly DamageManager _damageManager;
        protected readonly ArmsDrawer _arms;
        protected readonly GameTimer _gameTimer;
        protected readonly EndGameTimer _endGameTimer;
        protected readonly StackContainer _belt;

        /// <summary>
        /// Zero means no weapon stats are loaded yet; DoActual uses that to decide whether to load
        /// them.
        /// </summary>
        protected float _range;
        protected float _damageMin;
        protected float _damageMax;
        protected float _timeForAttack;
        protected WeaponModel.EType _weaponType;
        protected string _ammo;
        protected Collider _coll;
        protected int _layerMask;
        /// <summary>
        /// Id of the pending attack timer, 0 when none. EndAttack compares ids so unrelated timers
        /// are ignored.
        /// </summary>
        protected int _attackEndTimerCount;
        /// <summary>
        /// Uid of the weapon item in use, used to find the belt cell to wear.
        /// </summary>
        protected string _useItem;
        protected bool _isUse;
        /// <summary>
        /// Set by Disable and cleared at the start of each Hit; the animation callbacks check it to
        /// cancel the strike.
        /// </summary>
        protected bool _isDisable;

        public Weapon(ArmsData armsData, AudioPlayer audioPlayer, WeaponModels weaponModels, DamageManager damageManager,
            ArmsDrawer arms, GameTimer gameTimer, EndGameTimer endGameTimer, 
            [Inject(Id = "Belt")] StackContainer belt) : base(armsData, audioPlayer)
        {
            _weaponsDB = weaponModels;
            _damageManager = damageManager;
            _arms = arms;
            _gameTimer = gameTimer;
            _endGameTimer = endGameTimer;
            _belt = belt;
            _layerMask = LayerMask.GetMask("Enemy", "Default");
            _endGameTimer.Listen(EndAttack);
        }

        public virtual ThingUse Type => ThingUse.Weapon;

        public virtual void Act(Item item = null)
        {
            // A uid not found in WeaponModels makes Act do nothing; otherwise the stats are
            // reloaded on every Act.
            if (!GetWeapon(item.Uid.Uid))
            {
                return;
            }
            Hit(item);
        }

        protected virtual void Hit(Item item)
        {
            _isDisable = false;
            if (_attackEndTimerCount != 0 || _isUse)
            {
                return;
            }
            
            DoActual(item);
            _attackEndTimerCount = _gameTimer.StartWithoutSave(_timeForAttack);
            
            UpdateAudioData(item.Uid.Uid);
                
            // HitEnemy runs when the arms animation calls back, not immediately.
            _arms.UseWeapon(item.Uid.Uid, HitEnemy, PlayRandomInAudio);
            _useItem = item.Uid.Uid;
            _isUse = true;
        }

        protected void HitEnemy()
        {
            if (_isDisable)
            {
                return;
            }
            
            CheckEnemyNear();
            // Missing the raycast costs neither durability nor sound.
            if (_coll == null)
            {
                return;
            }

            float damage = Random.Range(_damageMin, _damageMax);
            
            // Wear and sound happen only when DoDamage returns true.
            if(_damageManager.DoDamage(_coll.gameObject, damage))
            { 
                UseItem();
                PlayRandomActionAudio();
            }
        }

        protected void UseItem()
        {
            if (_useItem == null)
            {
                return;
            }
            var index = _belt.GetFirstIndex(_useItem);
            
            // GetFirstIndex can return a negative value when the uid is not on the belt;
            // out-of-range indexes are ignored.
            if (index < 0 || index >= _belt.Storage.Cells.Length)
            {
                return;
            }
            _belt.Storage.Cells[index].UseItem();
        }
        
        private void EndAttack(int id)
        {
            // Only the timer started by the current attack ends it.
            if (id == _attackEndTimerCount)
            {
                _isUse = false;
                _attackEndTimerCount = 0;
            }
        }

        protected bool GetWeapon(string uid)
        {
            var item = _weaponsDB.Get(uid);
            if(item == null)
            {
                return false;
            }

            _range = item.Range;
            _damageMin = item.MinDamage;
            _damageMax = item.MaxDamage;
            _timeForAttack = item.TimeForAttack;
            _ammo = item.Ammo;
            _weaponType = item.Type;
            return true;
        }
        
        protected void DoActual(Item item)
        {
            // Stats are loaded here only if none are loaded yet; once any weapon with a non-zero
            // range is loaded, this returns at once.
            if (_range != 0)
            {
                return;
            }

            GetWeapon(item.Uid.Uid);
            UpdateAudioData(item.Uid.Uid);
        }

        private void CheckEnemyNear()
        {
            _coll = null;
            if (Camera.main == null)
            {
                return;
            }

            // Ray from the main camera through the screen centre, limited to _range and
            // _layerMask; with no main camera, nothing is hit.
            var ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f));
            if (Physics.Raycast(ray, out var hit, _range, _layerMask))
            {
                _coll = hit.collider;
            }
        }

        /// <summary>
        /// True from Hit until EndAttack, or until a ranged shot completes in the subclass.
        /// </summary>
        public virtual bool IsUse() => _isUse;
        
        public virtual void Disable()
        {
            _isDisable = true;
        }
    }
}
