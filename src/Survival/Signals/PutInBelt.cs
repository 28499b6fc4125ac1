/*
 * Declares a Zenject signal that carries two int-and-IStorage pairs, in that order.
 */
namespace Survival.Signals
{
    using Containers;
    using Zenject;

    public class PutInBelt : Signal<int, IStorage, int, IStorage, PutInBelt> { }
}
