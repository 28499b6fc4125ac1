/*
 * Declares a Zenject signal that carries one float value to its listeners.
 */
namespace Survival.Signals
{
    using Zenject;

    public class LockInput : Signal<float, LockInput>
    {
    }
}
