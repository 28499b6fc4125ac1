/*
 * Tracks the player's active quests and persists their progress under one data-service key. Quest
 * signals (awake, start, finish, done) move entries through their states. Each condition is
 * measured against a statistics counter relative to a baseline taken at quest start, or against
 * the inventory, opened map regions or built items. Progress passes run from the Zenject tick
 * every 2.5 seconds and on statistic and inventory changes; quests found complete are finished one
 * by one on staggered game timers. Tick and statistic events do nothing until Load has run, and
 * Dispose saves and unsubscribes when the level unloads.
 */
using Acme.Analytics;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Acme.Localization.Signals;
using Acme.Utils;
using Adrvertise;
using Assets.Scripts.Quests;
using Containers.Controllers;
using Construct.Controllers;
using DG.Tweening;
using Dialogs.Signals;
using InteractableTutorial.Signals;
using Installers;
using JetBrains.Annotations;
using LoadLevelManager.Signals;
using Observer;
using Observer.Models;
using Quests.Enums;
using Quests.Signals;
using Save;
using Statistics;
using Statistics.Models;
using Statistics.Signals;
using Survival.GlobalMap;
using Survival.Signals;
using Survival.Views.PrimitiveView.Models;
using Survival.Windows;
using static Survival.Windows.SuperboxManager;
using System;
using System.Collections.Generic;
using System.Linq;
using Things.Models;
using UnityEngine;
using Zenject;
using InteractionObjects;

namespace Quests
{
    public class QuestManager : ITickable
    {
        /// <summary>
        /// Holds the signal that opens the superbox window; OnDone fires it when a quest reward
        /// contains a superbox.
        /// </summary>
        public class Transitions
        {
            public OpenSignal<SuperboxManager, SuperboxWindowValue> Superbox;

            public Transitions(WindowsController window)
            {
                Superbox = window.Window<SuperboxManager, SuperboxWindowValue>();
            }
        }

        /// <summary>
        /// A tutorial-step registration deferred because another listed quest already had steps; it
        /// waits in _cachedSteps until CheckCached replays it.
        /// </summary>
        public class InteractableInfo
        {
            public string Uid;
            public List<SelectSteps> Steps;
            public int Delay;
        }

        /// <summary>
        /// Set by Awake when a quest's first type is Superbox; Finish clears it only when no
        /// unfinished superbox quest remains in the list.
        /// </summary>
        public static Quest IsNowSuperboxQuestActive;
        /// <summary>
        /// Recomputed on every quest registration: true when no selector survived filtering or the
        /// first one has no main steps.
        /// </summary>
        public static bool IsInteractibleDisabled { get; private set; }
        /// <summary>
        /// Third dot-separated segment of the quest's first "craft.item" condition key, e.g.
        /// "craft.item.Forge" gives "Forge"; set only while the event tutorial is not done and
        /// interactables are enabled, otherwise empty.
        /// </summary>
        public static string TutorialStation { get; private set; }        

        private const string QuestProgressEntry = "Quests.Progress";

        /// <summary>
        /// Localized title for the completion splash, refreshed whenever the language changes.
        /// </summary>
        private string _questDoneTxt;

        /// <summary>
        /// Entries stay here while Awake, Start or Finished; Done and ForceDone remove them, and
        /// Save writes the whole list.
        /// </summary>
        private List<QuestEntry> _quests = new List<QuestEntry>();
        private Quest _currentQuest;
        private bool _isLoaded;
        private readonly QuestsDatabase _db;
        private readonly StatisticsManager _statistic ;
        
        private readonly StatisticEvent _onProgress;
        private readonly StatisticsAdd _statisticsAdd;
        private readonly QuestSignals _signals;
        private readonly IDataService _dataService;
        private readonly AnalyticsManager _analitics;
        private readonly AnalyticsRaft _analyticsRaft;
        private readonly AddExpirience _addExpirience;
        private readonly ScreenMessage _screenMessage;
        private readonly LocalizationManager _localization;
        private readonly LocalizationSignal.OnLanguageChanged _onLanguageChanged;
        private readonly RegisterTutorialStep _registerInteractable;
        private readonly UnregisterTutorialStep _unregisterInteractable;
        private readonly Items _itemsDb;
        private readonly StackContainer _stackContainer;
        private readonly UnloadLevel _unLoadLevel;
        private readonly global::Dialogs.Signals.DialogSignals _dialogSignals;
        private readonly GameTimer _gameTimer;
        private readonly EndGameTimer _endGameTimer;
        private readonly WindowsController _windows;
        private readonly AddItemInsensibly _addItem;
        private readonly StatisticsHappened _statisticsHappened;
        private readonly Transitions _transitions;        
        private readonly InteractionObjectsInstaller.InteractionEnable _interactionEnable;

        private readonly AvailablePlacesManager _mapManager;
        private readonly global::Construct.Controllers.Builder _builder;
        private readonly QuestStarter _questStarter;

        /// <summary>
        /// Maps a game-timer id to the uid of the quest that timer should finish; OnProgress
        /// replaces it on every pass.
        /// </summary>
        private Dictionary<int, string> _questDoneTimers;
        /// <summary>
        /// Blocks OnEndGameTimer from reading the dictionary while OnProgress is still filling it.
        /// </summary>
        private bool _isQuestDoneFilledNow;
        private const float UpdatePeriod = 2.5f;
        /// <summary>
        /// Evaluated when the instance is created, so the first periodic pass comes 2.5 seconds
        /// after construction.
        /// </summary>
        private float _nextTimeUpdate = Time.time + UpdatePeriod;
        /// <summary>
        /// Uid of the quest whose tutorial selectors are currently registered; Finish unregisters
        /// them only when the finished quest matches.
        /// </summary>
        private string _currentInteractable;
        /// <summary>
        /// FIFO of deferred registrations, replayed one per finish of the highlighted quest.
        /// </summary>
        private readonly Queue<InteractableInfo> _cachedSteps = new Queue<InteractableInfo>();
        private readonly Observable<string> _observableQuestStartUid = new Observable<string>("QuestStartUid", true);

        /// <summary>
        /// "uid.index" keys already announced through QuestStepStart, so each step fires once per
        /// session; this list is not saved.
        /// </summary>
        private List<string> _completedConditions = new List<string>();

        /// <summary>
        /// Stores dependencies and subscribes handlers; every subscription made here except the
        /// observer lookup has a matching Unlisten in Dispose.
        /// </summary>
        public QuestManager(QuestsDatabase db, 
            StatisticsManager statistic, 
            StatisticEvent onProgress, 
            Statistics.Signals.StatisticsAdd statisticAdd, 
            QuestSignals signals,
            IDataService dataService,
            AnalyticsManager analitics,
            AnalyticsRaft analyticsRaft,
            AddExpirience addExpirience,
            ScreenMessage screenMessage,
            LocalizationManager localization,
            LocalizationSignal.OnLanguageChanged onLanguageChanged,
            ObserverManager observerManager,
            RegisterTutorialStep registerInteractable,
            UnregisterTutorialStep unregisterInteractable, 
            Items itemsDB, 
            StackContainer stackContainer,
            UnloadLevel unLoadLevel,
            AvailablePlacesManager mapManager,
            global::Construct.Controllers.Builder builder,
            InteractionObjectsInstaller.InteractionEnable interactionEnable,
            QuestStarter questStarter,
            global::Dialogs.Signals.DialogSignals dialogSignals,
            GameTimer gameTimer,
            EndGameTimer endGameTimer,
            WindowsController windows,
            AddItemInsensibly addItem,
            StatisticsHappened statisticsHappened,
            Transitions transitions)
        {
            _db = db;
            _signals = signals;
            _dataService = dataService;
            _analitics = analitics;
            _analyticsRaft = analyticsRaft;
            _addExpirience = addExpirience;
            _screenMessage = screenMessage;
            _localization = localization;
            _onLanguageChanged = onLanguageChanged;
            _registerInteractable = registerInteractable;
            _unregisterInteractable = unregisterInteractable;
            _itemsDb = itemsDB;
            _stackContainer = stackContainer;
            _unLoadLevel = unLoadLevel;
            _dialogSignals = dialogSignals;
            _gameTimer = gameTimer;
            _endGameTimer = endGameTimer;
            _windows = windows;
            _addItem = addItem;
            _statisticsHappened = statisticsHappened;
            _transitions = transitions;            
            _interactionEnable = interactionEnable;
            _mapManager = mapManager;
            _statistic = statistic;
            _onProgress = onProgress;
            _statisticsAdd = statisticAdd;
            _builder = builder;
            _questStarter = questStarter;

            _stackContainer.Listen(Refresh);
            _onProgress.Listen(OnProgress);

            _signals.Awake.Listen(Awake);
            _signals.Start.Listen(Start);
            _signals.Finish.Listen(Finish);
            _signals.Done.Listen(Done);
            // The quest starter hands back a completed Quest so OnDone can grant experience and
            // show rewards.
            _questStarter.Listen(OnDone);
            _endGameTimer.Listen(OnEndGameTimer);
            _statisticsHappened.Listen(OnStatisticsChange);

            // Replaces the instance created by the field initializer with the shared observer
            // registered under the same name.
            _observableQuestStartUid = (Observable<string>)observerManager.GetObserver<string>("QuestStartUid");

            _onLanguageChanged.Listen(SetQuestTxt);
            _unLoadLevel.Listen(Dispose);
            // Sets the text once for the current language, since the language-change signal only
            // covers later switches.
            SetQuestTxt();
        }

        public List<QuestEntry> Started
        {
            get
            {
                return _quests;
            }
        }

        public bool IsLoaded
        {
            get
            {
                return _isLoaded;
            }
        }

        /// <summary>
        /// Unknown quests report false.
        /// </summary>
        public bool GetQuiet(string nameQuest)
        {
            var questDB = _db.Get(nameQuest);
            return questDB != null && questDB.Quiet;
        }

        /// <summary>
        /// Matches only against the event-quest list, so a regular quest with the same uid is not
        /// an event quest.
        /// </summary>
        public bool IsEventQuest(string nameQuest)
        {
            var questDB = _db.GetEventQuests().Find(q => q.Uid == nameQuest);
            return questDB != null;
        }

        /// <summary>
        /// Inventory changes run the same progress pass as Tick, without resetting the tick timer.
        /// </summary>
        private void Refresh()
        {
            OnProgress(string.Empty, null);
        }

        private void SetQuestTxt()
        {            
            _questDoneTxt = _localization.Get("QuestDone", "Name", false);
        }
        
        /// <summary>
        /// Both parameters are ignored; the pass always rechecks every unfinished quest. IsComplete
        /// has side effects (step signals, analytics, counts), so each pass can emit them. Complete
        /// quests stop listening to their condition keys and are scheduled for Finish.
        /// </summary>
        private void OnProgress(string key, StatisticEntry entry)
        {
            var forDone = new List<string>();
            foreach (var quest in _quests)
            {
                if (quest.State == QuestState.Finished || !IsComplete(quest))
                {
                    continue;
                }
                foreach (var condition in quest.Conditions)
                {
                    _statistic.Unlisten(condition.Key);
                }
                forDone.Add(quest.Uid);
            }

            // Replacing the dictionary drops ids from the previous pass, so their timers no longer
            // finish anything; a quest that is still not Finished is simply collected again on
            // this pass.
            _questDoneTimers = new Dictionary<int, string>();
            _isQuestDoneFilledNow = true;
            for (var i = 0; i < forDone.Count; i++)
            {
                // Staggers finishes 0.2 s apart, e.g. three complete quests get delays of 0.2, 0.4
                // and 0.6 s, so their completions do not all land at once.
                var timerId = _gameTimer.Start(0.2f + i * 0.2f, true, false);
                _questDoneTimers.Add(timerId, forDone[i]);                
            }          
            _isQuestDoneFilledNow = false;
        }

        /// <summary>
        /// Receives every game-timer expiry, including timers started elsewhere; ids not in the
        /// dictionary are ignored.
        /// </summary>
        private void OnEndGameTimer(int id)
        {            
            if (_questDoneTimers == null || _questDoneTimers.Count == 0 || _isQuestDoneFilledNow)
            {
                return;
            }
            
            var openWindowsCount = _windows.OpenWindows();
            // With more than one window open the finish is skipped, not retried; the quest stays
            // unfinished and a later progress pass schedules it again.
            if (openWindowsCount > 1)
            {
                return;
            }
            
            if (!_questDoneTimers.TryGetValue(id, out var quest))
            {
                return;
            }
            Finish(quest);
        }
        
        /// <summary>
        /// False for a quest that is not in the list; otherwise runs the full evaluation, including
        /// its signals and count updates.
        /// </summary>
        public bool IsComplete(string questUid)
        {
            var questEntry = _quests.Find(x => x.Uid == questUid);
            if (questEntry == null)
            {
                return false;
            }
            return IsComplete(questEntry);
        }

        /// <summary>
        /// Statistic conditions return current value minus the baseline in actual, e.g. a counter
        /// at 17 with baseline 12 gives 5. Inventory conditions ignore the baseline and check key
        /// substrings in this order: "Radar.Take" counts opened regions equal to the number in the
        /// last key segment, "craft.item" gives 1 or 0 for whether that item is built, and anything
        /// else counts the stack of the thing named by the last segment.
        /// </summary>
        private double ConditionValue(QuestConditionEntry condition,double actual)
        {
            if (!condition.InInventory)
            {
                var entry = _statistic.GetLocalEntry(condition.Key);
                var ret = entry[condition.ValueKey] - actual;
                return ret;                
            }
            
            var current = 0;            
            if (condition.Key.Contains("Radar.Take"))
            {
                // The last segment must be an integer, or int.Parse throws.
                var region = int.Parse(condition.Key.Split('.').Last());
                current = _mapManager.Places.GetOpenRegions().Count(x => x == region);
            }
            else if (condition.Key.Contains("craft.item"))
            {
                var uid = condition.Key.Split('.').Last();
                current = _builder.IsItemAlreadyBuilded(uid) ?  1 : 0;
            }
            else
            {
                
                var uid = condition.Key.Split('.').Last();
                current = _stackContainer.Count( new ThingType(uid) );
            }
            return current;
        }

        /// <summary>
        /// Reaching the target exactly counts as complete, e.g. value 5 against target 5.
        /// </summary>
        private bool IsComplete(QuestConditionEntry condition, double actual)
        {
            var value = ConditionValue(condition, actual);
            return value >= condition.Value;
        }

        /// <summary>
        /// Walks the database conditions in order and matches saved entries by key; conditions with
        /// no saved entry neither complete nor block. A quest no longer in the database counts as
        /// complete, so OnProgress finishes it. A complete base step returns true at once, skipping
        /// later conditions, their count updates and the starter refresh.
        /// </summary>
        private bool IsComplete([NotNull] QuestEntry instance)
        {
            var quest = _db.Get(instance.Uid);

            if (quest == null)
            {
                return true;
            }
            var ret = true;
      
            foreach (var condition in quest.Conditions)
            {
                var conditionEntry = instance.Conditions.Find(f => f.Key == condition.Key);
                if (conditionEntry == null)
                {
                    continue;
                }

                // Position in the saved list; steps are reported as position + 1 because Awake
                // reports step 0 for the quest start.
                var id = instance.Conditions.FindIndex(f => f.Key == condition.Key);
             
                var isComplete = IsComplete(condition, conditionEntry.Value);
                if (isComplete)
                {
                    if (!quest.Quiet)
                    {
                        _analyticsRaft.FinishStep(instance.Uid, id+1);
                        SendQuestStep(quest, id+1);
                    }
                    if (condition.IsBaseStep)
                    {
                        return true;
                    }
                }
                else
                {
                    ret = false;
                }
                // Stores the measured progress on the entry for display, whether or not the
                // condition is met.
                conditionEntry.Count = ConditionValue(condition, conditionEntry.Value);
            }
            // Lets the quest starter redraw this entry alongside the first main quest.
            _questStarter.RefreshQuest(instance, GetFirstMainQuest());
            return ret;
        }

        /// <summary>
        /// First entry in list order whose types include Main; null when there is none.
        /// </summary>
        private QuestEntry GetFirstMainQuest()
        {
            for (int i = 0; i < _quests.Count; i++)
            {
                if (_quests[i].QuestTypes.Find(x=> x.Type == Quest.Type.Main) != null)
                {
                    return _quests[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a key such as "Q.2" for uid "Q" and index 2 and fires the step signal only the
        /// first time that key is seen.
        /// </summary>
        private void SendQuestStep(Quest quest, int index)
        {
            var questIdentificator = quest.Uid + "." + index;
            if (!_completedConditions.Contains(questIdentificator))
            {
                Debug.Log("Quest Step Start " + questIdentificator);
                _signals.QuestStepStart.Fire(quest.Uid, index);
                _completedConditions.Add(questIdentificator);
            }
        }

        /// <summary>
        /// A new quest, or any event quest, gets a fresh entry with baselines, a dialog, tutorial
        /// selectors, a save and starting items. A non-event quest already in the list, such as one
        /// replayed by Load, is only shown in the quest window again. Enabling interaction objects,
        /// step 0 and the observer update happen before the branch, so both paths get them.
        /// </summary>
        private void Awake(string uid)
        {
            QuestEntry entry;
            var quest = _db.Get(uid);
            if (quest == null)
            {
                Debug.LogError("квеста нет " + uid);
                return;
            }
            _currentQuest = quest;
            
            InteractionObjectsEnable();
            SendQuestStep(quest, 0);
            
            _observableQuestStartUid.SetValue(uid);

            // For an event quest already in the list, the dialog, statistic listeners and
            // selectors still run, but the check below discards the new entry, keeping the saved
            // baselines.
            if (IsEventQuest(uid) || !Has(uid))
            {
                _dialogSignals.Start.Fire("StartQuest." + quest.Uid);
                RegisterInteractable(quest, out entry);
                
                if (_quests.Find(q => q.Uid == entry.Uid) == null)
                {
                    _quests.Add(entry);
                }
                
                if (!quest.Quiet)
                {
                    _questStarter.AddQuestToWindow(entry, GetFirstMainQuest());
                }
            }
            else
            {
                var actualQuest = _quests.Find(x => x.Uid == uid);
                if (!quest.Quiet)
                {
                    _questStarter.AddQuestToWindow(actualQuest, GetFirstMainQuest());
                }
                return;
            }

            _signals.Change.Fire(uid);
            if (quest.QuestTypes.Count > 0 && quest.QuestTypes[0].Type == Quest.Type.Superbox)
            {
                IsNowSuperboxQuestActive = quest;
            }

            // A quest without conditions has nothing to wait for, so it is finished right away
            // through the Finish signal.
            if (quest.Conditions.Count == 0)
            {
                _signals.Finish.Fire(uid);
            }
            // Runs after the entry is added, so the new quest takes part in an immediate progress
            // pass.
            Refresh();
            Save();
            // Tops up starting items after saving; the items themselves go through the add-item
            // signal.
            AddNeedItems(quest);

            if (!quest.Quiet)
            {
                _analyticsRaft.StartQuest(quest.Uid);
            }
        }

        /// <summary>
        /// Expects InteractableSelect to be indexed in parallel with Conditions, with at least as
        /// many entries. Inventory conditions already met at start drop their selector and are not
        /// listened to. Statistic conditions take the current value as baseline unless ValueKey is
        /// Last, so only later gains count. For example, with a counter at 40 and a target of 10,
        /// the condition completes at 50.
        /// </summary>
        private void RegisterInteractable(Quest quest, out QuestEntry entry)
        {
            var delay = quest.TutorialDelay;    
            D.Plain("[QuestManager] Delay = ", delay).Green.Log();
            entry = new QuestEntry(quest);
            var selectors = new List<SelectSteps>();
            for (var i = 0; i < quest.Conditions.Count; i++)
            {
                var condition = quest.Conditions[i];
                selectors.Add(quest.InteractableSelect[i]);
                
                if (condition.InInventory)
                {
                    if (IsComplete(condition, 0))
                    {
                        selectors.RemoveAt(selectors.Count - 1);                        
                    }
                    continue;
                }

                var entryStatistic = _statistic.GetLocalEntry(condition.Key);
                
                if (condition.ValueKey != ValueKeyEnum.Last)
                {
                    entry.Conditions[i].Value = entryStatistic == null ? 0 : entryStatistic[condition.ValueKey];
                }

                _statistic.Listen(condition.Key);
            }            

            IsInteractibleDisabled = selectors.Count == 0 || selectors[0].MainSteps.Count == 0;        
                  

            TutorialStation = string.Empty;
            if(!EventQuestStarter.TutorialDone && !IsInteractibleDisabled)
            {
                var item = quest.Conditions.FirstOrDefault(x => x.Key.Contains("craft.item"));
                if (item != null)
                {
                    TutorialStation = item.Key.Split('.')[2];
                }                
            }

            // Defers the tutorial when another listed quest already owns selector steps; the new
            // entry is not in the list yet at this point, so it does not block itself.
            if (!ShowInteractable())
            {
                CacheInteractable(quest.Uid, selectors, delay);
                return;
            }

            CheckInteractable(quest.Uid, selectors, delay);
        }
        
        /// <summary>
        /// Zero delay registers at once; otherwise DOTween's DOVirtual.DelayedCall waits delay
        /// seconds and registers only if the quest is still listed, so a quest done in the meantime
        /// shows no tutorial.
        /// </summary>
        private void CheckInteractable(string uid, List<SelectSteps> selectors, int delay)
        {
            if (delay == 0)
            {
                RegisterInteractable(uid, selectors);
            }
            else
            {
                DOVirtual.DelayedCall(delay, delegate
                {
                    if (_quests.Any(x => x.Uid == uid))
                    {
                        RegisterInteractable(uid, selectors);
                    }
                });
            }           
        }

        /// <summary>
        /// True only when no listed quest has a first selector with main steps; entries missing
        /// from the database are skipped, and finished-but-not-done quests still count.
        /// </summary>
        private bool ShowInteractable()
        {
            foreach (var questEntry in _quests)
            {
                var quest = _db.Get(questEntry.Uid);
                if (quest == null || quest.InteractableSelect.Count == 0 || quest.InteractableSelect[0].MainSteps.Count == 0)
                {
                    continue;
                }
         
                return false;
            }
            return true;
        }
        
        private void CacheInteractable(string uid, List<SelectSteps> selectors, int delay)
        {
            _cachedSteps.Enqueue(new InteractableInfo { Uid = uid, Steps = selectors, Delay = delay});
        }

        /// <summary>
        /// Records the owner before firing, so Finish can tell whether it must unregister.
        /// </summary>
        private void RegisterInteractable(string uid, List<SelectSteps> selectors)
        {
            _currentInteractable = uid;
            _registerInteractable.Fire(uid, selectors);
        }

        /// <summary>
        /// Enables the interaction objects of the most recently awakened quest; does nothing before
        /// any quest has awakened or when that quest lists none.
        /// </summary>
        public void InteractionObjectsEnable()
        {
            if (_currentQuest == null)
            {
                return;
            }
            
            if (_currentQuest.InteractionObjects == null)
            {
                return;
            }

            for (var i = 0; i < _currentQuest.InteractionObjects.Count; i++)
            {
                _interactionEnable.Fire(_currentQuest.InteractionObjects[i]);
            }
        }        

        /// <summary>
        /// Unknown uids are ignored; otherwise only the state and the change notification are
        /// updated.
        /// </summary>
        private void Start(string quest)
        {
            Debug.LogError("*** [QuestManager] Start, quest - " + quest + " ***");
            var questEntry = Get(quest);
            if (questEntry == null)
            {
                return;
            }
            questEntry.State = QuestState.Start;
            _signals.Change.Fire(quest);
        }

        /// <summary>
        /// Reached from the Finish signal and from staggered timers; the entry stays in the list as
        /// Finished until Done removes it. If this quest owned the tutorial highlight, it is
        /// unregistered and the oldest cached registration is replayed.
        /// </summary>
        private void Finish(string quest)
        {
            var questEntry = Get(quest);
            if (questEntry == null)
            {
                return;
            }
            questEntry.State = QuestState.Finished;
            
            if (_currentInteractable == quest)
            {
                _unregisterInteractable.Fire();
                _currentInteractable = string.Empty;
                CheckCached();
            }            

            _signals.Change.Fire(quest);        
            // Adds 1 to the "quest.end.<uid>" statistic, which conditions of other quests can
            // count.
            _statisticsAdd.Fire("quest.end." + quest,1.0);
            
            if (questEntry.QuestTypes.Count > 0 && questEntry.QuestTypes[0].Type == Quest.Type.Superbox)
            {
                var questSuperbox = _quests.Find(x => x.State != QuestState.Finished && x.QuestTypes.Count > 0 && x.QuestTypes[0].Type == Quest.Type.Superbox);
                if (questSuperbox == null)
                {
                    IsNowSuperboxQuestActive = null;
                }
            }            
        }

        /// <summary>
        /// Uid of the first entry still in Awake state, or an empty string when none is.
        /// </summary>
        public string IsActualQuest()
        {
            var actualQuest = _quests.Find(x => x.State == QuestState.Awake);
            return actualQuest != null ? actualQuest.Uid : string.Empty;
        }

        /// <summary>
        /// Replays only the oldest entry; the rest wait for the next finish of the highlighted
        /// quest.
        /// </summary>
        private void CheckCached()
        {
            if (_cachedSteps.Count > 0)
            {
                var info = _cachedSteps.Dequeue();
                CheckInteractable(info.Uid, info.Steps, info.Delay);
            }
        }    
        
        /// <summary>
        /// Removes the entry before notifying the quest starter, then saves so the removal
        /// persists; quiet quests skip the starter and analytics.
        /// </summary>
        private void Done(string uid)
        {
            Debug.Log("quest done");
            var questEntry = Get(uid);
            if (questEntry == null)
            {
                return;
            }
            questEntry.State = QuestState.Done;            
            _quests.Remove(questEntry);           
            var quest = _db.Get(uid);
            if (!quest.Quiet)
            {
                _questStarter.DoneQuest(questEntry);
            }
            _signals.Change.Fire(uid);
            Save();

            if (!quest.Quiet)
            {
                _analyticsRaft.FinishQuest(quest.Uid);
            }
        }

        /// <summary>
        /// Grants experience even for quiet quests; only the splash is suppressed. A reward whose
        /// item uid is "SuperBox" opens a free superbox window and stops building the list, so
        /// later rewards are not shown. For rewards [3 wood, superbox, stone], the splash lists "+3
        /// &lt;wood name&gt;" only.
        /// </summary>
        private void OnDone(Quest quest)
        {
            _addExpirience.Fire(quest.Exp);
            if (!quest.Quiet)
            {
                var subsArray = new List<SplashSub>();
                foreach (var reward in quest.Rewards)
                {
                    var item = _itemsDb.Get(reward.Thing);
                    if (item.Uid.Uid == "SuperBox")
                    {
                        _transitions.Superbox.Fire(new SuperboxWindowValue(TypeSuperbox.Free));
                        break;
                    }
                    subsArray.Add(new SplashSub(item.Icon, string.Format("+{0} {1}", reward.Amount, _localization.Get(reward.Thing.Uid, "Name", false)), item.BackgroundIcon));

                }
                _screenMessage.Fire(new ItemAdd(quest.Icon, _questDoneTxt, subsArray.ToArray()));
            }
        }

        /// <summary>
        /// Same removal and save as Done but without the quest-starter update, quiet check or
        /// analytics.
        /// </summary>
        public void ForceDone(string uid)
        {
            var questEntry = Get(uid);
            if (questEntry == null)
            {
                return;
            }
            questEntry.State = QuestState.Done;
            _quests.Remove(questEntry);
            _signals.Change.Fire(uid);
            Save();
        }

        private bool Has(string uid)
        {
            return _quests.Any(f =>
            {
                return f.Uid == uid;
            });
        }

        /// <summary>
        /// SingleOrDefault throws when two entries share a uid; the catch keeps the first, removes
        /// the other duplicates from the list and reports progress for the one kept. Unknown uids
        /// return the default progress.
        /// </summary>
        public QuestProgress GetQuestProgress(string uid)
        {
            QuestEntry y = null;
            try
            {
                y = _quests.SingleOrDefault(f =>
                {
                    return f.Uid == uid;
                });
            }
            catch (InvalidOperationException ioe)
            {
                Debug.LogError(ioe.Message);
                y = _quests.Find(f =>
                {
                    return f.Uid == uid;
                });
                _quests.RemoveAll(f => f.Uid == uid && f != y);
            }
            return y == null ? default(QuestProgress) : GetProgress(y);
        }

        /// <summary>
        /// Builds one step per visible condition in database order; the last assignment, from
        /// ConditionValue, is the one kept. Values are cast to int, so 4.7 shows as 4.
        /// </summary>
        private QuestProgress GetProgress(QuestEntry entry)
        {
            var quest = _db.Get(entry.Uid);
            if (quest == null)
            {
                return default(QuestProgress);
            }
            var visibleConditions = quest.Conditions.Where(q => q.Visible);
            var steps = new StepProgress[visibleConditions.Count()];
            var num = 0;
            foreach (var condition in visibleConditions)
            {
                var conditionEntry = entry.Conditions.SingleOrDefault(f => f.Key == condition.Key);
                if (conditionEntry == null)
                {
                    steps[num] = new StepProgress(condition.Key, 0, (int)condition.Value, false);
                }
                StatisticEntry localEntry;
                if (!condition.InInventory)
                {
                    localEntry = _statistic.GetLocalEntry(condition.Key);
                    var value = localEntry[condition.ValueKey] - conditionEntry.Value;
                    steps[num] = new StepProgress(condition.Key, (int)value, (int)condition.Value, value >= condition.Value);
                }
                else
                {
                    steps[num] = new StepProgress(condition.Key, 0, (int)condition.Value, false);
                }

                var val = ConditionValue(condition, conditionEntry.Value);
                var success = val >= condition.Value;
                steps[num] = new StepProgress(condition.Key,(int)val,(int)condition.Value,success);
                num++;
            }
            
            return new QuestProgress(entry.Uid, steps);
        }

        /// <summary>
        /// Rebuilds the conditions from the current database definition, so saved conditions whose
        /// key is gone are dropped. Saved values are matched by key, not position. Conditions
        /// missing from the save get a fresh baseline from the current statistic unless ValueKey is
        /// Last.
        /// </summary>
        private List<ConditionEntry> GetActualCondition(Quest questDB, JsonQuestEntry questLoaded)
        {
            var ret = new List<ConditionEntry>();
            foreach (var c in questDB.Conditions)
            {
                ret.Add(new ConditionEntry(c.Key, c.KeyIcon));
            }

            var questLoadedI = questLoaded.I.ToList();
            var i = 0;
            foreach (var conditionEntry in ret)
            {
                var questDBCondition = questDB.Conditions[i];
                var dbEntry = questLoadedI.FindIndex(f => f.K == conditionEntry.Key);
                if (dbEntry != -1)
                {              
                    conditionEntry.Icon = questLoadedI[dbEntry].I;
                    conditionEntry.Value = questLoadedI[dbEntry].V;
                    conditionEntry.IsAnalized = questLoadedI[dbEntry].A;
                }
                else
                {
                    var entry = _statistic.GetLocalEntry(conditionEntry.Key);
                    if (questDBCondition.ValueKey != ValueKeyEnum.Last)
                    {
                        conditionEntry.Value = entry == null ? 0 : entry[questDBCondition.ValueKey];
                    }
                }
                i++;
            }
            return ret;
        }

        /// <summary>
        /// Sandbox mode returns before setting the loaded flag, so Tick and statistic events stay
        /// inactive.
        /// </summary>
        public void Load()
        {
            if (SaveGameManager.SandboxEnabled)
            {
                return;
            }
            var flag = _dataService.Has("Quests.Progress");
            if (flag)
            {
                var json = _dataService.GetObject<QuestsJson>("Quests.Progress");
                foreach (var entry in json.Quests)
                {
                    QuestEntry actualQuest;
                    // Quests missing from the database are still kept, with empty lists, so they
                    // survive the next save.
                    var quest = _db.Get(entry.U);
                    var ics = entry.InIt;
                    var qt = entry.Qt;
                    if (quest != null)
                    {
                        var conditions = GetActualCondition(quest, entry);
                        // A known quest whose saved type or interaction lists are missing is
                        // skipped and will be absent from the next save.
                        if (qt == null || ics == null)
                        {
                            continue;
                        }
                        actualQuest = new QuestEntry(entry.U, entry.T, entry.S, conditions, qt.ToList(), ics.ToList(),
                            entry.Is, entry.Ic);
                    }
                    else
                    {
                        actualQuest = new QuestEntry(entry.U, entry.T, entry.S, new List<ConditionEntry>(),
                            new List<QuestType>(), new List<string>(), entry.Is, entry.Ic);
                    }
                    // When the save holds duplicates, the first one wins, and only it subscribes
                    // its condition keys.
                    if (_quests.Find(q => q.Uid == actualQuest.Uid) == null)
                    {
                        _quests.Add(actualQuest);
                        foreach (var conditionEntry in actualQuest.Conditions)
                        {
                            _statistic.Listen(conditionEntry.Key);
                        }
                    }
                }

                // Fires Awake only after the whole list is built, so GetFirstMainQuest and Has see
                // every saved quest; non-event quests take the already-started branch there.
                foreach (var quest in _quests)
                {
                    if (quest.State == QuestState.Awake)
                    {
                        _signals.Awake.Fire(quest.Uid);
                    }
                }
            }    
            // Set even when nothing was saved.
            _isLoaded = true;
        }

        /// <summary>
        /// Adds 1 to the "click.return.raft" statistic only while the entry with uid "Quest12" is
        /// in Awake state.
        /// </summary>
        public void CheckCompleteQuestReturnToRaft()
        {
            var questReturnToRaft = _quests.Find(x => x.Uid == "Quest12");
            if (questReturnToRaft != null && questReturnToRaft.State == QuestState.Awake)
            {                
                _statisticsAdd.Fire("click.return.raft",1.0);
            }
        }

        /// <summary>
        /// Writes the whole list and flushes it; an empty list deletes the stored key instead;
        /// sandbox mode neither writes nor deletes.
        /// </summary>
        private void Save()
        {
            Debug.Log("Save quests");
            if (_quests.Count > 0 && !SaveGameManager.SandboxEnabled)
            {
                var json = new QuestsJson(_quests);
                _dataService.SetObject("Quests.Progress", json);
                _dataService.Save();
            }
            else if (!SaveGameManager.SandboxEnabled)
            {
                _dataService.Delete("Quests.Progress");
            } 
        }

        /// <summary>
        /// Wipes storage and the list without firing Change signals or touching the static fields.
        /// </summary>
        public void Clear()
        {
            _dataService.Delete("Quests.Progress");
            _quests = new List<QuestEntry>();
        }

        private QuestEntry Get(string uid)
        {
            return _quests.Find(f =>
            {
                return f.Uid == uid;
            });
        }
                
        /// <summary>
        /// Saves before unsubscribing; runs once on level unload because it also removes its own
        /// unload listener.
        /// </summary>
        private void Dispose()
        {
            Save();
            _stackContainer.Unlisten(Refresh);
            _onProgress.Unlisten(OnProgress);
            _signals.Awake.Unlisten(Awake);
            _signals.Start.Unlisten(Start);
            _signals.Finish.Unlisten(Finish);
            _signals.Done.Unlisten(Done);
            _questStarter.Unlisten();
            _endGameTimer.Unlisten(OnEndGameTimer);
            _statisticsHappened.Unlisten(OnStatisticsChange);
            
            _onLanguageChanged.Unlisten(SetQuestTxt);
            _unLoadLevel.Unlisten(Dispose);
        }

        /// <summary>
        /// Zenject calls this every frame; it is throttled to one progress pass per UpdatePeriod
        /// once Load has run.
        /// </summary>
        public void Tick()
        {
            if (!_isLoaded)
            {
                return;
            }        
            
            if (_nextTimeUpdate > Time.time)
            {
                return;
            }
            
            OnProgress(string.Empty,null);
            _nextTimeUpdate = Time.time + UpdatePeriod;
        }
        
        /// <summary>
        /// Any statistic event except "player.gameTime" triggers a pass at once and pushes the next
        /// periodic pass back by UpdatePeriod; the step argument is not used.
        /// </summary>
        private void OnStatisticsChange(string ev, int step)
        {
            if (!_isLoaded)
            {
                return;
            }
            
            if (ev.Equals("player.gameTime"))
            {
                return;
            }
       
            OnProgress(string.Empty,null);
            _nextTimeUpdate = Time.time + UpdatePeriod;
        }

        /// <summary>
        /// Only tops up and never removes items: needing 5 while holding 2 adds 3, and holding 7
        /// adds nothing.
        /// </summary>
        private void AddNeedItems(Quest quest)
        {
            var start = quest.ItemsStarts;
            for (var i = 0; i < start.Count; i++)
            {
                var localAmount = _stackContainer.Count(start[i].Thing);
                if (localAmount < start[i].Amount)
                {
                    var toAdd = start[i].Amount - localAmount;
                    _addItem.Fire(start[i].Thing.Uid, toAdd);
                }
            }
        }
    }
}
