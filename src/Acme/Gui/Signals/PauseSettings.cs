using Zenject;

namespace Acme.Gui.Signals
{
    // Fired with true while the settings window is open, false when it closes.
    public class PauseSettings : Signal<bool, PauseSettings>
    {
    }
}
