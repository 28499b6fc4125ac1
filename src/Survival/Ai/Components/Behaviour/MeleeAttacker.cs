/*
 * Melee enemy attacker: Initialize copies range, attack speed, damage bounds and index from an
 * EnemyModel into the base. DoAttack rolls integer damage and fires it both through Damage, keyed
 * by the enemy index uid, and through DamageWithPosition with the attacker's position.
 */
using Survival.Ai.Components.Interfaces;
using Survival.Ai.Enemy.Models;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace Survival.Ai.Components.Behaviour
{
    public class MeleeAttacker : AttackerBase, IAttacker, IEnable
    {
        [SerializeField] private float _damageMin = 1f;
        [SerializeField] private float _damageMax = 1f;

        [Inject] private Damage _damage;
        [Inject] private DamageWithPosition _damageWithPosition;

        private EnemyIndex _index;

        public void Initialize(IAlive alive, IAttackAnimation animation, EnemyModel model, float reaction)
        {
            Initialize(alive, animation, model.AttackRange, model.AttackSpeed, reaction);
            
            _damageMin = model.MinDamage;
            _damageMax = model.MaxDamage;
            _index = model.Index;
        }
        
        protected override void DoAttack()
        {
            // Next excludes its upper bound, hence the +1. The casts truncate, so min 3.7 and max
            // 5.2 give Next(3, 6): 3, 4 or 5.
            int damage = _random.Next((int)_damageMin, (int)_damageMax + 1);
            _damage.Fire(_index.Uid, damage);
            _damageWithPosition.Fire(_index.ToString(), damage, transform.position);
        }
    }
}
