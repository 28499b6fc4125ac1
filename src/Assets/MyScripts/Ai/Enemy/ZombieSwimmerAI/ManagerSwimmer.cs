/*
 * Runs a swimming zombie that moves toward a nearby object while animating, attacks, dies and
 * becomes a pickable drop. ActionStart starts the animation and calls that the current marker
 * selects, and animation ends report Done through _actionDone. OnDie hides the health bar, grants
 * experience, stops listening for attacks and jumps to the death step. The Step list is built
 * once, on the first ActionStart.
 */
using System.Collections.Generic;
using Survival.Ai.Enemy.Interfaces;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieSwimmerAI
{
    public class ManagerSwimmer : BaseEnemyManager
    {
        public override void ActionStart()
        {
            if (_sequence == null)
                GenerateLogic();
            switch (_markerForSequence)
            {
                case 0:
                    _damageable.CreateEnemyMarker(false);
                    _move.StartAnimation(2, OnEndAnimation);
                    _move.MoveToNearObject(4, null);
                    break;
                case 1:
                    _move.StartAnimation(6, OnEndAnimation);
                    _move.MoveToNearObject(4, null);
                    break;
                case 3:
                    Debug.Log("Attack is beginning");
                    _attack.StartTimerForNextAttack();
                    _move.StartAnimation("Attack", OnEndAnimation);
                    // The arguments go out as range, damage, attack speed and the model's marker
                    // icon, an order different from SoldierAttack's.
                    _attack.MeleeAttack(new[] {_model.AttackRange.ToString(), ScoreDamage().ToString(), _model.AttackSpeed.ToString(), _model.MarkerIcon});
                    break;
                case 4:
                    _damageable.DestroyEnemyMarker();
                    _attack.Stop();

                    // The collider is disabled at death, so MakePickable here only enables the
                    // drop container, switches the layer and fires _enemyDestroy.
                    CapsuleCollider collider = _obj.GetComponent<CapsuleCollider>();
                    if (collider != null)
                    {
                        collider.enabled = false;
                    }

                    _move.StartAnimation("Die", OnEndAnimation);
                    break;
                case 5:
                    MakePickable();
                    _damageable.CreateMarkerForPickUp();
                    _move.Stop();
                    break;
            }
        }

        private void MakePickable()
        {
            _dropContainer.enabled = true;
            // The DropContainer layer makes the corpse a target for ZombieSoldierWalkingMove's
            // search.
            _obj.layer = LayerMask.NameToLayer("DropContainer");
            _enemyDestroy.Fire(this);
        }

        protected override void OnDie()
        {
            _healthBar.Show(false);
            _healthBar.AvailableToShow = false;
            _damageable.OnDie();

            _addExpirience.Fire(GetModel.Exp);

            _attack.Unlisten();

            // Death goes straight to marker 4 instead of waiting for a sequence transition.
            _markerForSequence = 4;
            ActionStart();
        }

        private void OnEndAnimation()
        {
            _actionDone.Fire(GetUid, TypeEndAction.Done);
        }

        #region Generation

        private void GenerateLogic()
        {
            _sequence = new List<Step>
            {
                new Step(0, 3, 0, 4),
                new Step(1, 3, 0),
                new Step(3, 3, 4, 1),
                new Step(4, 5, 0)
            };
        }

        #endregion    
    }
}
