using Zenject;

namespace Acme.Gui.Signals
{
    // Closes every window above the scene's first one (NavigationStack listens).
    public class OnBackFull : Signal<OnBackFull>
    {
    }
}
