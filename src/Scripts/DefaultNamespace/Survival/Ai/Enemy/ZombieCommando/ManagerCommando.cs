/*
 * Runs the commando enemy as a sequence of numbered steps, sending the current step in ActionStart
 * to the move and attack components. A dead enemy with hp at or below 0 is forced into step 4,
 * unless it is already in step 4 or 5. OnDie hides the health bar, awards experience and runs step
 * 4. Step 4 removes the marker, stops both components, disables the capsule collider and plays
 * Die. Step 5 turns the body into a pickable drop container.
 */
using DefaultNamespace.Survival.Ai.Enemy.Interfaces;
using Survival.Ai.Enemy;
using Survival.Ai.Enemy.Interfaces;
using Survival.Signals;
using System.Collections.Generic;
using UnityEngine;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieCommando
{
  public class ManagerCommando : BaseEnemyManager
  {

    public override void ActionStart()
    {

      if (_sequence == null)
      {
        GenerateLogic();
      }
      if (_markerForSequence != 4 && _markerForSequence != 5 && _currentHp <= 0)
      {
        _markerForSequence = 4;
      }

      switch (_markerForSequence)
      {
        case 0://Idle
          _damageable.CreateEnemyMarker(false);
          _actionDone.Fire(GetUid, TypeEndAction.Done);
          _move.Idle(_model.MovementSpeed.ToString(),_model.AttackRange.ToString());
          break;
        case 1://MoveToNearDrownObject
          _move.StartAnimation("Swim", null);
          // Swims to the nearest piece with a speed multiplier of 4.
          _move.MoveToNearObject(4, null);
          break;
        case 6://Climb
          _move.StartAnimation("Climb", OnEndAnimation);
          break;
        case 7://Move
          _move.StartAnimation("Move", null);
          _move.MoveTo(1f);
          break;
        case 8://Attack object
          _move.StartAnimation(3, OnEndAnimation);
          // The fourth argument switches on the mode that ends the attack as soon as the player is
          // out of range.
          _attack.MeleeAttack(_model.AttackRange.ToString(), ScoreDamage().ToString(), _model.AttackSpeed.ToString(), "end");
          break;
        case 4:
          {
            _damageable.DestroyEnemyMarker();
            _move.Stop();
            _attack.Stop();
            var comp = _obj.GetComponent<CapsuleCollider>();
            if (comp != null)
            {
              comp.enabled = false;
            }
            // Resets the Action integer to -1 before firing the Die trigger.
            _move.StartAnimation(-1, null);
            _move.StartAnimation("Die", OnEndAnimation);
          }
          break;
        case 5:
          {
            _damageable.DrownShallowly();
            MakePickable();
            _damageable.CreateMarkerForPickUp();
            _move.Stop();
          }
          break;
      }
    }

    void MakePickable()
    {
      _dropContainer.enabled = true;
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
      _markerForSequence = 4;
      ActionStart();
      return;
    }

    public override void DoDamage(float damage)
    {
      base.DoDamage(damage);
      Debug.Log("dodamage");
      // GetDamage plays only while the enemy survives; death is left to step 4.
      if (_currentHp > 0)
      {
        _move.StartAnimation("GetDamage", null);
      }
    }

    void OnEndAnimation()
    {
      _actionDone.Fire(GetUid, TypeEndAction.Done);
    }

    private void GenerateLogic()
    {
      _sequence = new List<Step>()
      {
        new Step(0, 1, 1, 4),
        new Step(1, 6, 0, 1),
        new Step(3, 3, 4, 6), 
        new Step(4, 5, 0),
        new Step(6, 7, 1 ,1), 
        new Step(7, 8, 1 ,1),
        new Step(8, 7, 1 ,1),
      };
    }
  }
}
