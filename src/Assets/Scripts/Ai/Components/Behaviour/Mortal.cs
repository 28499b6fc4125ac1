/*
 * Tracks an enemy's health, plays its hit and death animations through the injected animation
 * interface and keeps a health bar in step. Initialize must run before Damage, because it supplies
 * the animator and creates the bar. Once health reaches zero or below, the bar is hidden and
 * locked, and a coroutine plays the death animation, waits _timeForDying, then calls the base
 * class marker method.
 */
using Survival.Ai.Components.Interfaces;
using System.Collections;
using UnityEngine;
using Zenject;
using DamageSystem.HelthBar;
using DamageSystem.HealthBar;
using Survival.Ai.Enemy;


namespace Survival.Ai.Components.Behaviour
{
    public class Mortal : DamageSystem.DamageView, IMortal
    {
        [Inject] private EnemyFabric _enemyFabric;
        [Inject] private HealthBarManager _barManager;

        [SerializeField] private float _health = 1000;
        [SerializeField] private float _maxHealth = 1000;
        [SerializeField] private float _timeForDying = 1f;
        private UIHealthBarPanel _healthBar;
        private IMortalAnimation _animator;


        public void Initialize(IMortalAnimation animator, float health)
        {
            _animator = animator;
            _health = health;
            // The starting health also becomes the maximum, so the bar begins full.
            _maxHealth = _health;

            _healthBar = _barManager.Create(gameObject);
        }

        public bool Damage(float damage)
        {
            if (!enabled)
            {
                return false;
            }

            OnDamage();

            _health -= damage;
            _animator.GetHit();

            // Example: 1000 health taking 250 leaves 750 and the bar shows 0.75. A hit that
            // reaches zero or below returns true instead.
            if (_health <= 0)
            {
                _healthBar.Show(false);
                _healthBar.AvailableToShow = false;
                StartCoroutine(Die());
                return true;
            }

            _healthBar.SetNormalizedValue(_health / _maxHealth);
            _healthBar.AvailableToShow = true;

            return false;
        }

        private IEnumerator Die()
        {
            _animator.Die();
            yield return new WaitForSeconds(_timeForDying);
            CreateMarkerForPickUp();
        }

        public void Destroy()
        {
            OnPickup();
        }
    }
}
