/*
 * Declares enemy Zenject signals. Create and destroy pass an IEnemyManager, and EnemyActionDone
 * passes a string with a TypeEndAction.
 */
namespace Survival.Signals
{
    using Zenject;
    using UnityEngine;
    using DefaultNamespace.Survival.Ai.Enemy;
    using Survival.Ai.Enemy.Interfaces;

    public class EnemyCreate : Signal<IEnemyManager, EnemyCreate>
    {
    }

    public class EnemyDestroy : Signal<IEnemyManager, EnemyDestroy>
    {
    }

    public class EnemyActionDone : Signal<string, TypeEndAction, EnemyActionDone>
    {
    }
}
