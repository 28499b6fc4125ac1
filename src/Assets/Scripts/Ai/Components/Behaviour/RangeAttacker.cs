/*
 * Ranged attack that spawns bullets toward the player, with timing and pause state handled by
 * AttackerBase. Initialize reads the damage range, bullet speed and owner index from the enemy
 * model and passes the range, attack speed and reaction to the base. Each DoAttack spawns,
 * injects, records and fires one bullet, and Pause passes its flag to the base and to every
 * recorded bullet.
 */
using System.Collections.Generic;
using Survival.Ai.Components.Interfaces;
using Survival.Ai.Enemy;
using Survival.Ai.Enemy.Models;
using UnityEngine;
using Zenject;


namespace Survival.Ai.Components.Behaviour
{
    public class RangeAttacker : AttackerBase, IAttacker, IEnable
    {
        [SerializeField] private float _damageMin = 1;
        [SerializeField] private float _damageMax = 1;
        [SerializeField] private float _bulletSpeed = 1;
        [SerializeField] private float _bulletDistance = 15;
        [SerializeField] private Bullet _bulletPrefab;
        [SerializeField] private Transform _firePoint;
        private Transform _bulletParent;
        [Inject] private DiContainer _diContainer;
        private List<IPause> _bullets = new List<IPause>();
        private EnemyIndex _index;

        public bool Pause
        {
            set
            {
                base.Pause = value;
                foreach (var bullet in _bullets)
                {
                    bullet.Pause = value;
                }
            }
        }

        public void Initialize(
            IAlive alive, IAttackAnimation animation, 
            EnemyModel model, float reaction)
        {
            Initialize(alive, animation, model.RangeSpitting, model.AttackSpeed, reaction);
            _damageMin = model.MinDamage;
            _damageMax = model.MaxDamage;
            _bulletSpeed = model.BulletSpeed;
            _index = model.Index;

            if (_firePoint == null)
            {
                _firePoint = transform;
                // Without a fire point, bullets start at this object's own position, and an error
                // naming the parent prefab is logged.
                Debug.LogErrorFormat("[{0}] in {1} prefab Fire Point field is null", GetType(), transform.parent.name);
            }

            // Bullets are placed under the grandparent of this object, not under the enemy itself.
            _bulletParent = transform.parent.transform.parent;
        }

        protected override void DoAttack()
        {
            // The upper bound of Next is exclusive, hence the +1. Bounds of 3 and 5 give 3, 4 or
            // 5, and fractional bounds are truncated first.
            int damage = _random.Next((int)_damageMin, (int) _damageMax+1);
            Vector3 orientation = _player.position - transform.position;
            Vector3 position = _firePoint.position; 
            var bullet = Instantiate(_bulletPrefab, position, Quaternion.LookRotation(orientation), _bulletParent);
            // Injection comes before Shoot, so the bullet holds its damage signals before it can
            // hit.
            _diContainer.Inject(bullet);
            _bullets.Add(bullet);
            bullet.Shoot(_bulletSpeed, damage, _bulletDistance, _index);
        }
    }
}
