/*
 * Declares a Zenject signal type that carries a single int value.
 */
using Zenject;

namespace Survival.Signals
{
    public class AddExpirience : Signal<int, AddExpirience> { }
}
