/*
 * Parameterless signal; its listener here drops the active tutorial steps.
 */
using Zenject;

namespace InteractableTutorial.Signals
{
    public class UnregisterTutorialStep : Zenject.Signal<InteractableTutorial.Signals.UnregisterTutorialStep> { }
}
