/*
 * Enemy marker for the zombie soldier: a red marker at the zombie's position, created at most
 * once, that asks _caster to attack this enemy when used and is announced through _listenMarker.
 */
using Markers.Models;
using Survival.Ai.Enemy;
using UnityEngine;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieSoldier
{
    public class SoldierDamagable : BaseDamageableView
    {
        public override void CreateEnemyMarker(bool pulse)
        {
            if (_markerForEnemy == null)
            {
                _markerForEnemy = new Marker(
                    _model.Uid + gameObject.GetInstanceID(),
                    _model.MarkerIcon,
                    transform.position,
                    15, new Color(0.83137256f, 0.09411765f, 0.09411765f),
                    new Color(0.83137256f, 0.09411765f, 0.09411765f),
                    false, true, false, () => { _caster.AttackEnemy(this); }, false);
                _listenMarker.Fire(_markerForEnemy);
            }
        }
    }
}
