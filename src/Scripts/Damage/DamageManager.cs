/*
 * Sends damage to a game object according to its tag. Only objects tagged "Enemy" are handled:
 * their manager comes from the enemy fabric, the value is applied, and two statistics signals
 * fire, keyed by the enemy's uid and its truncated uid. DoDamage returns true only when a nonzero
 * hit lands on an enemy the fabric knows; every other case returns false.
 */
using Construct.Controllers;
using DamageSystem.HelthBar;
using Statistics.Signals;
using Survival.Ai.Enemy;
using UnityEngine;
using Zenject;

namespace DamageSystem
{
    public class DamageManager
    {
        readonly EnemyFabric  _enemyFabric;
        readonly Builder      _builder;
        readonly StatisticsAdd _statisticsAdd;
        readonly HealthBarManager _barManager;
           
        public DamageManager(EnemyFabric enemyFabric, HealthBarManager barManager, Builder builder,  StatisticsAdd statisticsAdd)
        {
            _enemyFabric  = enemyFabric;
            _builder      = builder;
            _statisticsAdd = statisticsAdd;
            _barManager = barManager;
        }

        public bool DoDamage(GameObject gameObject, float value)
        {
            switch (gameObject.tag)
            {
                case "Enemy":
                    var enemy = _enemyFabric.GetManager(gameObject);
                    if (enemy == null) return false;
                   
                    var damage0 = value;

                    // A zero value counts as no hit, so nothing is applied or recorded.
                    if (damage0 != 0)
                    {
                        enemy.DoDamage(damage0);
                        _statisticsAdd.Fire("player.damage." + enemy.GetUid, damage0);
                        _statisticsAdd.Fire("show.damage." + enemy.GetTruncateUid, damage0);
                        return true;
                    }

                    return false;
            }

            return false;
        }
    }
}
