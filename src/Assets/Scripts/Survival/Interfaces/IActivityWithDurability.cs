/*
 * Single-method contract: GetDurability returns the durability as a float.
 */
namespace Survival.Interfaces
{
    public interface IActivityWithDurability
    {
        float GetDurability();
    }
}
