/*
 * Enemy movement contract extending IEnemyAct with idle, a timed move to a point, animations by
 * index or uid, moves taking an acceleration with optional end callbacks, and a uid setter.
 */
using System;
using UnityEngine;

namespace DefaultNamespace.Survival.Ai.Enemy.Interfaces
{
    public interface IEnemyMove : IEnemyAct
    {
        void Idle(params string[] parameters);
        void Move(Vector3 point, float time);
        void StartAnimation(int index, Action endAnimation = null);
        void StartAnimation(string uid, Action endAnimation = null);
        GameObject MoveToNearObject(float acceleration, Action endMove = null);
        void MoveTo(float acceleration, Action startAttack = null);
        void SetUid(string uid);
    }
}
