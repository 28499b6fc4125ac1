/*
 * Declares a Zenject signal that carries a single string to its subscribers.
 */
using Zenject;

namespace Survival.Signals
{
    public class Die : Signal<string, Die> { }
}
