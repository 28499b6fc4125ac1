/*
 * Enemy manager contract extending IDestroy: uid, truncated uid, EnemyModel and GameObject
 * getters, pause and resume, setup from a GameObject and a model, a start call and float damage.
 */
using Survival.Ai.Components.Interfaces;
using Survival.Ai.Enemy.Models;
using UnityEngine;

namespace Survival.Ai.Enemy.Interfaces
{
    public interface IEnemyManager : IDestroy
    {
        string GetUid { get; }
        string GetTruncateUid { get; }
        EnemyModel GetModel { get; }
        GameObject GetObject { get; }

        void Pause();
        void Resume();
        void Initialiaze(GameObject obj, EnemyModel model);
        void StartEnemy();
        void DoDamage(float damage);
    }
}
