/*
 * Damage takes a float amount and returns a bool; distinct from DamageSystem.Interfaces.IDamage.
 */
namespace Survival.Ai.Components.Interfaces
{
    public interface IDamage
    {
        bool Damage(float damage);
    }
}
