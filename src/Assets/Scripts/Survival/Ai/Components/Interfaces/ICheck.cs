/*
 * Single-method contract: Check takes no input and returns a bool.
 */
namespace Survival.Ai.Components.Interfaces
{
    public interface ICheck
    {
        bool Check();
    }
}
