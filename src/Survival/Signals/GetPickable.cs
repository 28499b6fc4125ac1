/*
 * Declares a Zenject signal that carries one int value to its listeners.
 */
using Zenject;

namespace Survival.Signals
{
    public class GetPickable : Signal<int, GetPickable> { }
}
