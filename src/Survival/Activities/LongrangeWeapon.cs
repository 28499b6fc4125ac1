/*
 * Runs a ranged weapon that fires ammo from the backpack, or strikes in melee when it has none.
 * Hit starts an attack timer and the arms animation, and the animation callback picks the melee or
 * shooting path. Projectile impacts come back through OnHit, registered in the constructor, which
 * damages enemies and removes the projectile. The _isUse flag blocks new attacks until the
 * shooting path clears it.
 */
using Acme.Utils;
using Containers.Controllers;
using DamageSystem;
using Installers;
using Other;
using Survival.Drawers;
using Survival.Models;
using Survival.Ai.Components.Behaviour;
using Survival.Signals;
using Survival.Weapon.Models;
using Things.Enums;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Activities
{
    public class LongrangeWeapon : Weapon
    {
        private readonly LongrangeHit _longrangeHit;
        private readonly StackContainer _backpack;
        private LongrangeShooter _shooter;
        
        public LongrangeWeapon(ArmsData armsData, AudioPlayer audioPlayer, WeaponModels weaponModels, DamageManager damageManager,
            ArmsDrawer arms, GameTimer gameTimer, EndGameTimer endGameTimer, [Inject(Id = "Belt")] StackContainer belt, 
            LongrangeHit longrangeHit, [Inject(Id = "Backpack")] StackContainer backpack) : 
            base(armsData, audioPlayer, weaponModels, damageManager, arms, gameTimer, endGameTimer, belt)
        {
            _longrangeHit = longrangeHit;
            _backpack = backpack;
            _longrangeHit.Listen(OnHit);
        }

        public override ThingUse Type => ThingUse.LongrangeWeapon;

        protected override void Hit(Item item)
        {
            _isDisable = false;
            // A nonzero timer id or a set _isUse flag means an earlier attack is still running, so
            // this call is ignored.
            if (_attackEndTimerCount != 0 || _isUse)
            {
                return;
            }

            DoActual(item);
            _attackEndTimerCount = _gameTimer.StartWithoutSave(_timeForAttack);
            
            UpdateAudioData(item.Uid.Uid);
                
            _arms.UseWeapon(item.Uid.Uid, () =>
            {
                // An empty or null _ammo counts as zero ammo, so the weapon falls back to a melee
                // hit.
                if (_weaponType == WeaponModel.EType.Melee || GetAmountAmmo() == 0)
                {
                    HitEnemy();
                }
                else
                {
                    ShootEnemy();
                }
            }, PlayRandomInAudio);
            _useItem = item.Uid.Uid;
            _isUse = true;
        }

        private int GetAmountAmmo()
        {
            return !string.IsNullOrEmpty(_ammo) ? _backpack.Count(_ammo) : 0;
        }
        
        public int GetAmountAmmo(string weapon)
        {
            GetWeapon(weapon);
            return GetAmountAmmo();
        }
        
        private void ShootEnemy()
        {
            if (_isDisable)
            {
                return;
            }
            
            GetShooter();
            _shooter.Charge();
            _shooter.Shoot();
            // Ammo is taken from the backpack only after the shot is fired.
            _backpack.Remove(new ThingType(_ammo));
            UseItem();
            PlayRandomActionAudio();
            // Clearing the flag lets the next Hit call go ahead.
            _isUse = false;
        }

        private void GetShooter()
        {
            // The shooter is fetched from the arms on first use and cached after that.
            if (_shooter == null)
            {
                _shooter = _arms.GetShooter();
            }
        }

        private void OnHit(GameObject hitObject, GameObject ammo)
        {
            if (hitObject.layer == LayerMask.NameToLayer("Enemy"))
            {
                // Damage is drawn from _damageMin to _damageMax, so with 10 and 20 it may be any
                // value between them.
                float damage = Random.Range(_damageMin, _damageMax);
                _damageManager.DoDamage(hitObject, damage);
            }
            // The projectile is destroyed on every impact, whether or not it hit an enemy.
            _shooter.DestroyAmmo(ammo);
        }
    }
}
