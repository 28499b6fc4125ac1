using Zenject;

namespace Acme.Localization.Signals
{
    public class LocalizationSignal
    {
        // Fired by LocalizationManager after the language has changed.
        public class OnLanguageChanged : Signal<OnLanguageChanged>
        {
        }
    }
}
