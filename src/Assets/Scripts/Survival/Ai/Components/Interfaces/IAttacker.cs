/*
 * Joins IPause and IEnable; Initialize takes an IAlive, an animation, an EnemyModel and a float
 * reaction.
 */
using Survival.Ai.Enemy.Models;

namespace Survival.Ai.Components.Interfaces
{
    public interface IAttacker : IPause, IEnable
    {
        void Initialize(IAlive alive, IAttackAnimation animation, EnemyModel model, float reaction);
    }
}
