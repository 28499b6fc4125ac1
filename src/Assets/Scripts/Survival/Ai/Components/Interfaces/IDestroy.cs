/*
 * Single Destroy call; IMortal and IEnemyManager both extend it.
 */
namespace Survival.Ai.Components.Interfaces
{
    public interface IDestroy
    {
        void Destroy();
    }
}
