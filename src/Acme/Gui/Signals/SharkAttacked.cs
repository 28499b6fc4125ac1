using Zenject;

namespace Acme.Gui.Signals
{
    // Fired with true when the shark starts attacking the raft, false when it stops.
    public class SharkAttacked : Signal<bool, SharkAttacked>
    {
    }
}
