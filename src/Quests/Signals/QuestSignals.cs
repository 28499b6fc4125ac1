/*
 * Groups the six quest signals so that a consumer such as TutorialManager takes one object and
 * listens to the ones it needs. Each signal carries a quest uid, and QuestStepStart also carries
 * an int.
 */
using Zenject;

namespace Quests.Signals
{
    public class QuestSignals
    {
        public readonly QuestAwake Awake;
        public readonly QuestStart Start;
        public readonly QuestFinish Finish;
        public readonly QuestDone Done;
        public readonly QuestChange Change;
        public readonly QuestStepStart QuestStepStart;

        /// <summary>
        /// The fields are readonly, so the set of signals held here cannot be swapped after
        /// construction.
        /// </summary>
        public QuestSignals(QuestAwake awake, QuestStart start, QuestFinish finish, QuestDone done,
            QuestChange change, QuestStepStart questStepStart)
        {
            Awake = awake;
            Start = start;
            Finish = finish;
            Done = done;
            Change = change;
            QuestStepStart = questStepStart;
        }
    }

    public class QuestAwake : Signal<string, QuestAwake> { }

    public class QuestStart : Signal<string, QuestStart> { }

    public class QuestFinish : Signal<string, QuestFinish> { }

    public class QuestDone : Signal<string, QuestDone> { }

    public class QuestChange : Signal<string, QuestChange> { }

    public class QuestStepStart : Signal<string, int, QuestStepStart> { }
}
