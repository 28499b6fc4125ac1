/*
 * Declares a Zenject signal that carries a bool and an island Index.
 */
using Survival.Islands.Data;
namespace Survival.Signals
{
    using Zenject;

    public class PlayerOnIsland : Signal<bool, Index, PlayerOnIsland> { }
}
