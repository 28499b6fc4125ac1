using Acme.Cloud.DataService.Interfaces;
using LoadLevelManager.Signals;
using Quests.Signals;
using Survival.Signals;

namespace Quests
{
    // Follows the tutorial quest line that starts with Settings.StartQuest: CurrentTutorial() is the number of
    // quests done since it started (saved under AWAIT_INDEX; RespawnWindowManager writes 13 once the tutorial
    // is done). Every started quest is passed on as TutorialQuestStart (islands that a quest opens...).
    public class TutorialManager
    {
        public const string AWAIT_INDEX = "Tutorial.Await.Index";

        // Quest8 takes the player to the tutorial island; the tutorial ends back on the raft (Quest12).
        private const int IslandIndex = 7;

        public class Settings
        {
            public readonly string StartQuest;

            public Settings(string startQuest)
            {
                StartQuest = startQuest;
            }
        }

        private readonly Settings _settings;
        private readonly IDataService _dataService;
        private readonly QuestSignals _questSignals;
        private readonly TutorialQuestStart _tutorialQuestStart;
        private readonly UnloadLevel _unloadLevel;

        public TutorialManager(Settings settings, IDataService dataService, QuestSignals questSignals,
            TutorialQuestStart tutorialQuestStart, UnloadLevel unloadLevel)
        {
            _settings = settings;
            _dataService = dataService;
            _questSignals = questSignals;
            _tutorialQuestStart = tutorialQuestStart;
            _unloadLevel = unloadLevel;

            _questSignals.Awake.Listen(OnAwake);
            _questSignals.Done.Listen(OnDone);
            _unloadLevel.Listen(Dispose);
        }

        public int CurrentTutorial()
        {
            return _dataService.GetInt(AWAIT_INDEX);
        }

        public bool IsTutorialIIsland()
        {
            return !EventQuestStarter.TutorialDone && CurrentTutorial() >= IslandIndex;
        }

        private void OnAwake(string uid)
        {
            if (uid == _settings.StartQuest && !EventQuestStarter.TutorialDone)
            {
                _dataService.SetInt(AWAIT_INDEX, 0);
            }
            _tutorialQuestStart.Fire(uid);
        }

        private void OnDone(string uid)
        {
            if (EventQuestStarter.TutorialDone)
            {
                return;
            }
            _dataService.SetInt(AWAIT_INDEX, CurrentTutorial() + 1);
        }

        private void Dispose()
        {
            _questSignals.Awake.Unlisten(OnAwake);
            _questSignals.Done.Unlisten(OnDone);
            _unloadLevel.Unlisten(Dispose);
        }
    }
}
