/*
 * Control of one enemy: a write-only pause flag, damage and destruction.
 */
namespace Survival.Ai.Enemy.Interfaces
{
    public interface IEnemyController
    {
        bool Pause { set; }

        bool Damage(float damage);

        void Destroy();
    }
}
