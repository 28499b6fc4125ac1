using Zenject;

namespace Acme.Gui.Signals
{
    // Closes the top window and returns to the one under it (NavigationStack listens).
    public class OnBack : Signal<OnBack>
    {
    }
}
