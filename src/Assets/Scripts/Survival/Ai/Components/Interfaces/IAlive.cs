/*
 * Exposes one read-only bool, Alive, to other AI components.
 */
namespace Survival.Ai.Components.Interfaces
{
    public interface IAlive
    {
        bool Alive { get; }
    }
}
