/*
 * Signal carrying a tutorial name and its step groups.
 */
using System.Collections.Generic;
using Quests;
using Zenject;

namespace InteractableTutorial.Signals
{
    public class RegisterTutorialStep : Signal<string, List<SelectSteps>, RegisterTutorialStep> { }
}
