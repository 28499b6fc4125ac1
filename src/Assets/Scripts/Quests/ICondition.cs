/*
 * Condition contract with Initialize and Destroy plus two bool checks.
 */
namespace Quests
{
    public interface ICondition
    {
        void Initialize();
        void Destroy();
        bool IsActual();
        bool IsComplete();
    }
}
