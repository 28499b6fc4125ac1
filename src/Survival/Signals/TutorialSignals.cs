namespace Survival.Signals
{
    using Zenject;

    /// <summary>
    /// Отслеживание шагов, выполненных в течение уровня.
    /// </summary>
    public class TutorialStepDone : Signal<string, TutorialStepDone> { }

    /// <summary>
    /// Посылается, когда все шаги обучения выполнены.
    /// </summary>
    public class TutorialDone : Signal<TutorialDone> { }

    /// <summary>
    /// посылается при начале квеста.
    /// </summary>
    public class TutorialQuestStart : Signal<string, TutorialQuestStart>{ }
}
