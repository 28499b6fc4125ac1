/*
 * Starts event-driven quests in response to statistics changes. On construction it subscribes to
 * StatisticsHappened and loads the saved list of started quest ids and a deferred queue. For each
 * change, it compares the stat name and value with every event quest's EventStart rule and fires
 * the Awake signal for matches that have not been started or completed. Every triggered id is
 * stored and saved at once. The started list also sets the static TutorialDone, RETURN_FROM_ISLAND
 * and BEGIN_ISLAND_QUEST flags, and both subscriptions are dropped when the level unloads.
 */
using System;
using System.Collections.Generic;
using LoadLevelManager.Signals;
using UnityEngine;
using Statistics.Signals;
using Quests.Signals;
using Acme.Cloud.DataService.Interfaces;
using System.Linq;
using ModestTree;
using Survival.Signals;

namespace Quests
{
    public class EventQuestStarter
    {
        private const string END_TUTORIAL = "Quest12";

        /// <summary>
        /// Static and shared: refreshed on each handled statistics change from whether END_TUTORIAL
        /// is in the started list.
        /// </summary>
        public static bool RETURN_FROM_ISLAND;
        public static bool BEGIN_ISLAND_QUEST;
        private const string SAVE_EVENTS = "save.started.event.quests";
        private const string SAVE_EVENTS2 = "save.deffered.event.quests";
        private readonly StatisticsHappened _statisticsChange;
        private readonly UnloadLevel _unloadLevel;
        private readonly QuestsDatabase _questsDb;
        private readonly QuestSignals _questSignals;
        private readonly IDataService _dataService;
        private readonly QuestManager _questManager;
        private readonly TutorialDone _tutorialDone;

        private List<Quest> _eventQuest;
        private List<string> _lastStartedQuests;
        private Queue<string> _defferedQuests;

        /// <summary>
        /// The started list must load before anything reads it, because CheckTutorialEnd and
        /// IsAlreadyStart assume _lastStartedQuests is non-null.
        /// </summary>
        public EventQuestStarter(StatisticsHappened statisticsChange, UnloadLevel unloadLevel, QuestsDatabase questsDb, QuestSignals questSignals, IDataService dataService, QuestManager questManager, TutorialDone tutorialDone)
        {
            _statisticsChange = statisticsChange;
            _unloadLevel = unloadLevel;
            _questsDb = questsDb;
            _questSignals = questSignals;
            _dataService = dataService;
            _questManager = questManager;
            _tutorialDone = tutorialDone;

            _statisticsChange.Listen(OnStatisticsChange);
            _unloadLevel.Listen(Unlisten);

            LoadLastQuests();
            LoadDefferedQuests();
        }

        /// <summary>
        /// True once END_TUTORIAL is in the started list; set at load and on each handled
        /// statistics change.
        /// </summary>
        public static bool TutorialDone { get; private set; }

        private void OnStatisticsChange(string name, int value)
        {
            // Changes that arrive before the quest manager has loaded are dropped, not queued.
            if (!_questManager.IsLoaded)
            {
                return;
            }
            // Game-time ticks are ignored before any other work, so they never refresh the
            // tutorial flags.
            if (name.Equals("player.gameTime"))
            {
                return;
            }

            CheckTutorialEnd();
            CheckQuest12End();

            // Event quests are fetched lazily and cached; if the database returns null, the fetch
            // is retried on the next change.
            if (_eventQuest == null)
            {
                _eventQuest = _questsDb.GetEventQuests();
            }
            if (_eventQuest == null)
            {
                return;
            }

            List<Quest> need = GetNeededQuests(name, value);

            if ((need.Count == 0))
            {
                return;
            }
            // A quest is recorded as started even when it is already complete, so it is not
            // matched again.
            foreach (Quest q in need)
            {
                StartQuest(q.Uid);
            }
        }
        private void CheckQuest12End()
        {
            RETURN_FROM_ISLAND = IsAlreadyStart(END_TUTORIAL);
            BEGIN_ISLAND_QUEST = IsAlreadyStart("Quest22");
        }
        /// <summary>
        /// Saving comes first, so a completed quest is still marked started; Awake fires only for
        /// quests that are not yet complete.
        /// </summary>
        private void StartQuest(string name)
        {
            SaveLastQuests(name);
            if (_questManager.IsComplete(name))
            {
                return;
            }
            _questSignals.Awake.Fire(name);
        }
        /// <summary>
        /// EventStart is read as "name.N". For example, "wood.5" gives name "wood" and threshold 5,
        /// so a change ("wood", 7) matches. If the last dot segment is not an integer, the whole
        /// string is the name and the threshold is 1.
        /// </summary>
        private List<Quest> GetNeededQuests(string name, int value)
        {
            List<Quest> need = new List<Quest>();
            for (var index = 0; index < _eventQuest.Count; index++)
            {
                string[] eventSplited = _eventQuest[index].EventStart.Split('.');
                int need_value;
                string need_name;

                if (!Int32.TryParse(eventSplited[eventSplited.Length - 1], out need_value))
                {
                    need_value = 1;
                    need_name = _eventQuest[index].EventStart;
                }
                else
                {
                    need_name = _eventQuest[index].EventStart.Remove(_eventQuest[index].EventStart.LastIndexOf('.'));
                }

                // The already-started check keeps a quest from triggering twice, across sessions
                // as well, because the list is persisted.
                if (name == need_name && value >= need_value)
                {
                    if (!IsAlreadyStart(_eventQuest[index].Uid))
                    {
                        need.Add(_eventQuest[index]);
                    }
                }
            }
            return need;
        }
        /// <summary>
        /// The TutorialDone signal fires every time this runs while the tutorial quest is recorded,
        /// not only the first time.
        /// </summary>
        private void CheckTutorialEnd()
        {
            TutorialDone = _lastStartedQuests.ContainsItem(END_TUTORIAL);
            if (TutorialDone)
            {
                _tutorialDone.Fire();
            }
        }

        private bool IsAlreadyStart(string eventName)
        {
            // Uses ordinal string equality, the same as the List.Contains check in SaveLastQuests.
            return (_lastStartedQuests.FindIndex(x => x.Equals(eventName)) != -1);
        }

        /// <summary>
        /// Duplicates are skipped, but the whole list is rewritten and saved to storage on every
        /// call.
        /// </summary>
        private void SaveLastQuests(string name)
        {
            if (!_lastStartedQuests.Contains(name))
            {
                _lastStartedQuests.Add(name);
            }

            var saveObj = new QuestsForSave(_lastStartedQuests);
            _dataService.SetObject(SAVE_EVENTS, saveObj);
            _dataService.Save();
        }

        /// <summary>
        /// A missing key or a stored null list both leave an empty list, and then TutorialDone is
        /// recomputed.
        /// </summary>
        private void LoadLastQuests()
        {
            if (_dataService.Has(SAVE_EVENTS))
            {
                QuestsForSave startedQuestsButNotSaved = _dataService.GetObject<QuestsForSave>(SAVE_EVENTS);
                _lastStartedQuests = startedQuestsButNotSaved.Quests;
            }
            if (_lastStartedQuests == null)
            {
                _lastStartedQuests = new List<string>();
            }
            CheckTutorialEnd();
        }

        /// <summary>
        /// Removes both stored keys and empties the started list; the in-memory deferred queue and
        /// the static flags are left as they are.
        /// </summary>
        public void Clear()
        {
            _dataService.Delete(SAVE_EVENTS);
            _dataService.Delete(SAVE_EVENTS2);
            _lastStartedQuests = new List<string>();
        }

        /// <summary>
        /// Stores a snapshot of the queue in dequeue order under the second key.
        /// </summary>
        private void SaveDefferedQuests()
        {
            var saveObj = new QuestsForSave(_defferedQuests.ToList());
            _dataService.SetObject(SAVE_EVENTS2, saveObj);
            _dataService.Save();
        }
        private void LoadDefferedQuests()
        {
            if (_dataService.Has(SAVE_EVENTS2))
            {
                QuestsForSave defferedQuests = _dataService.GetObject<QuestsForSave>(SAVE_EVENTS2);
                _defferedQuests = new Queue<string>(defferedQuests.Quests);

            }
            if (_defferedQuests == null)
            {
                _defferedQuests = new Queue<string>();
            }

            // Runs during construction, after the started list is loaded.
            _questManager.CheckCompleteQuestReturnToRaft();
        }
        /// <summary>
        /// Wrapper that gives the data service one object per key; it keeps the given list itself.
        /// </summary>
        [Serializable]
        private class QuestsForSave
        {
            public List<string> Quests;

            public QuestsForSave(List<string> quests)
            {
                Quests = quests;
            }
        }
        /// <summary>
        /// Also removes itself from UnloadLevel, so cleanup runs once per unload.
        /// </summary>
        private void Unlisten()
        {
            _unloadLevel.Unlisten(Unlisten);
            _statisticsChange.Unlisten(OnStatisticsChange);
        }

    }
}
