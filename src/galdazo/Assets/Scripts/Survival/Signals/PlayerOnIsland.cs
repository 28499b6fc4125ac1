namespace Survival.Signals
{
    using Islands.Data;
    using Zenject;

    public class PlayerOnIsland : Signal<bool, Index, PlayerOnIsland> { }
}
