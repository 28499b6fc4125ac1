/*
 * Single void Attack call; instances are passed to IAttacker.Initialize.
 */
namespace Survival.Ai.Components.Interfaces
{
    public interface IAttackAnimation
    {
        void Attack();
    }
}
