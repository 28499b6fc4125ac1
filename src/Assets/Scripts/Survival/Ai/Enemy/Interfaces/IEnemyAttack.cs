/*
 * Enemy attack contract extending IEnemyAct: a melee attack with string parameters, GetNearObject
 * returning a ConstructionInstance, a next-attack timer, a uid setter and animations by uid.
 */
using System;
using Construct.Model;
using DefaultNamespace.Survival.Ai.Enemy.Interfaces;

namespace Survival.Ai.Enemy.Interfaces
{
    public interface IEnemyAttack : IEnemyAct
    {
        void MeleeAttack(params string[] parameters);
        ConstructionInstance GetNearObject();
        void StartTimerForNextAttack();
        void SetUid(string uidl);
        void StartAnimation(string uid, Action endAnimation = null);
    }
}
