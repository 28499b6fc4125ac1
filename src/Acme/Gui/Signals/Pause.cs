using Zenject;

namespace Acme.Gui.Signals
{
    // Fired with true when the game pauses, false when it goes on.
    public class Pause : Signal<bool, Pause>
    {
    }
}
