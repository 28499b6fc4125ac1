/*
 * Declares a Zenject signal that carries a single Item to its subscribers.
 */
using Things.Models;
using Zenject;

namespace Survival.Signals
{
    public class Consume : Signal<Item, Consume> { }
}
