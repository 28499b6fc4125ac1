/*
 * Keeps the player's active quest list, stored as one serialized object under a single
 * data-service key, and drives the quest panel from it. Initialize loads the saved list.
 * StartQuest builds an entry from the quest database config plus the incoming progress,
 * RefreshQuest raises the visible condition counts, and DoneQuest marks a quest done and at once
 * offers its rewards. Rewards go out through the add-items signal, and only when the inventory
 * side calls back does OnExtend notify the done callback and remove the quest. Tapping a quest
 * sends the player to a station, recipe, map or tutorial step tied to an unfinished condition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Containers.Models;
using DefaultNamespace.Tutorial;
using InteractableInterface.Signals;
using ModestTree;
using Quests;
using Survival.Controllers;
using Survival.GlobalMap;
using Survival.GlobalMap.MapView.MapComplex;
using Survival.Interfaces;
using Survival.Models;
using Survival.Signals;
using Survival.Views.UIView;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Windows.Panels
{
    public class QuestsNewManager : IQuest, IPanel, IInitializable
    {
        /// <summary>
        /// Data-service key under which the whole QuestsJson object is read and written; every Save
        /// overwrites it in full.
        /// </summary>
        private const string QUESTS_KEY = "QuestsInProgress";
        
        /// <summary>
        /// Static, so it is shared across instances; Refresh opens this quest's details when a
        /// quest with this uid is in the list.
        /// </summary>
        public static string OpenQuest;

        private readonly UINewQuestsPanel _view;
        private readonly QuestsDatabase _db;
        private readonly IDataService _dataService;
        private readonly Transitions _transitions;
        private readonly AddItemGroup _addItems;
        private readonly OnBack _onBack;

        private readonly GlobalMap.PlayerPositionManager _playerPositionManager;
        private readonly Items _items;
        private readonly StationManager _stationManager;
        private Action<Quest> _onDone;
        
        private readonly UpdateInterfaceTree _updateInterfaceTree;

        /// <summary>
        /// Starts empty so Count and Refresh work before Load; Load and Clear replace the whole
        /// object.
        /// </summary>
        private QuestsJson _quests = new QuestsJson();

        public QuestsNewManager(
            UINewQuestsPanel view,
            IDataService dataService,
            AddItemGroup addItems,
            OnBack onBack,
            PlayerPositionManager playerPositionManager,
            Items items,
            StationManager stationManager,
            Transitions transitions,
            UpdateInterfaceTree updateInterfaceTree,
            QuestsDatabase db)
        {
            _view = view;
            _db = db;
            _addItems = addItems;
            _dataService = dataService;
            _onBack = onBack;
            _playerPositionManager = playerPositionManager;
            _items = items;
            _stationManager = stationManager;
            _transitions = transitions;
            _updateInterfaceTree = updateInterfaceTree;

            Debug.Log("Survival.Windows.Panels----QuestsNewManager=======>  " + _view.name);
        }

        public string Uid
        {
            get { return "QuestsNew"; }
        }

        public int Count
        {
            get { return _quests.Quests.Count; }
        }

        /// <summary>
        /// Deletes the saved data and empties the in-memory list; the view only reflects this on
        /// the next Listen.
        /// </summary>
        public void Clear()
        {
            _dataService.Delete(QUESTS_KEY);
            _quests = new QuestsJson();
        }
        
        public void Attach(Transform parent)
        {
            _view.Attach(parent);

        }

        public void Detach()
        {
            _view.Detach();
        }

        /// <summary>
        /// Refresh runs first so the view holds the sorted list; the indices the view later passes
        /// to OnTake and OnShow are positions in that list.
        /// </summary>
        public void Listen()
        {
            Refresh();
            _view.Listen(OnTake, OnShow);
        }
        
        public void ListenDone(Action<Quest> onDone)
        {
            _onDone = onDone;
        }

        public void UnlistenDone()
        {
            _onDone = null;
        }

        /// <summary>
        /// After unhooking the view, New quests are demoted to None, so a quest counts as New only
        /// until the panel is closed.
        /// </summary>
        public void Unlisten()
        {
            _view.Unlisten();
            SetNoneState();
        }

        public void Initialize()
        {
            Load();
        }

        /// <summary>
        /// State sorts by its enum value descending (Done 0, None 1, New 2), so New quests come
        /// first, then None, then Done; within a state the newest StartTime comes first. For
        /// example, a New quest started yesterday still precedes a None quest started today.
        /// </summary>
        private void Refresh()
        { 
            _quests.Quests = _quests.Quests
                .OrderByDescending(x => x.State)
                .ThenByDescending(x => x.StartTime)
                .ToList();
            _view.Set(_quests.Quests);
            _updateInterfaceTree.Fire();
                            
            // FindIndex gives -1 when OpenQuest is unset or not in the list, and then no quest is
            // opened.
            int index = _quests.Quests.FindIndex(x => x.Uid == OpenQuest);
            if (index != -1)
                _view.ShowQuest(index);
        }
        
        /// <summary>
        /// Builds the stored quest from config and progress without saving it; the caller saves.
        /// Config condition i is paired with the entry's condition i, so the entry's list must be
        /// at least as long as the config's. Hidden config conditions are dropped, so stored
        /// conditions are the visible ones only, with Max taken from config and Count and Key from
        /// the entry.
        /// </summary>
        private void AddQuest(QuestEntry quest)
        {
            var conditionList = new List<Condition>();
            var rewards = new List<Reward>();

            Quest questConfig = _db.Get(quest.Uid);
            
            for (int i = 0; i < questConfig.Conditions.Count; i++) 
            {
                if (!questConfig.Conditions[i].Visible) 
                    continue;
                
                var condition = new Condition
                {
                    Icon = questConfig.Conditions[i].KeyIcon, 
                    Max = questConfig.Conditions[i].Value, 
                    Count = quest.Conditions[i].Count, 
                    Key = quest.Conditions[i].Key
                };
                
                conditionList.Add(condition);
            }

            foreach (Ingredient reward in questConfig.Rewards) 
            {
                var cell = new Cell();
                // A reward uses its own Item when set, and otherwise looks up the item by its
                // Thing.
                cell.Set(reward.Item ?? _items.Get(reward.Thing), reward.Amount, 0);
                rewards.Add(new Reward { Cell = cell });
            }

            // StartTime in ticks decides order within a state in Refresh; DoneQuest overwrites it.
            var questMaker = new QuestJson {
                Uid = quest.Uid,
                StartTime = DateTime.Now.Ticks,
                Icon = quest.Icon,
                Conditions = conditionList,
                Rewards = rewards,
                State = State.New
            };
            
            _quests.Quests.Add(questMaker);            
            
        }

        private bool Contains(string uid)
        {
            return _quests.Quests.Exists(x => x.Uid == uid);
        }
        
        /// <summary>
        /// Writes once for each demoted quest; when no quest is New, nothing is saved.
        /// </summary>
        private void SetNoneState()
        {
            foreach (QuestJson quest in _quests.Quests)
            {
                if (quest.State == State.New)
                {
                    quest.State = State.None;
                    Save();
                }
            }
        }

        /// <summary>
        /// Index is a position in the sorted list. The reward cells are handed to the add-items
        /// signal, and the quest is removed only if the OnSpaceEnough callback runs, so otherwise
        /// it stays in the list as Done.
        /// </summary>
        private void OnTake(int index)
        {
            var onSpace = new Action(() => { OnExtend(index); });
            Cell[] cells = _quests.Quests[index].Rewards.Select(x=>x.Cell).ToArray();

            var payment = new InventoryObserver.Data
            {
                Cells = cells,
                OnSpaceEnough = onSpace,
                Placement = "QuestDone"
            };
            _addItems.Fire(payment);
        }
        
        /// <summary>
        /// Fires back before the checks, so the panel closes even when the index is bad. The done
        /// callback gets the database config for the quest before the entry is removed and the list
        /// saved.
        /// </summary>
        private void OnExtend(int index)
        {
            _onBack.Fire();
            
            if (index < 0 || index >= _quests.Quests.Count)
            {
                Debug.LogErrorFormat("[{0}] can'f find quest = '{1}'", GetType(), index);
                return;
            }
            
            QuestJson questJson = _quests.Quests[index];
            
            if (questJson == null)
            {
                Debug.LogErrorFormat("[{0}] can'f find quest = '{1}'", GetType(), index);
                return;
            }

            Quest quest = _db.Get(questJson.Uid);
            
            _onDone?.Invoke(quest);
            _quests.Quests.RemoveAt(index);
            Save();
        }

        /// <summary>
        /// After the tutorial, walks the tapped quest's unfinished conditions (Max &gt; Count) and
        /// reads each dot-separated Key. "Radar.x.a.b" opens the Radar station on "a.b" and keeps
        /// scanning. A second part of Cook or Take opens station part 1 on part 3. "craft.item.R"
        /// opens crafting on R. "island.arrived.A_B" pulses "A.B" on the map. Each of the last
        /// three ends the walk.
        /// </summary>
        private void OnShow(int index)
        {
            
            if (EventQuestStarter.TutorialDone)
            {
                foreach (Condition condition in _quests.Quests[index].Conditions)
                {
                    if (condition.Max > condition.Count)
                    {
                        string[] data = condition.Key.Split('.');                    
                        if (data[0] == "Radar")
                            Make(data[0], data[2] + "." + data[3]);
                        
                        if (data[1] == "Cook" || data[1] == "Take")
                        {
                            Make(data[0], data[2]);
                            break;
                        }

                        if (data[0] == "craft" && data[1] == "item")
                        {
                            Craft(data[2]);
                            break;
                        }
                    
                        if (data[0]== "island" && data[1] == "arrived")
                        {
                            MapComplexManager.PulseUid = data[2].Replace("_", ".");
                            ShowIsland();
                            break;
                        }
                    }
                }
            }
            else
            {
                // During the tutorial, the tutorial quests are checked in this fixed order and
                // only the first one found in the list is shown; with none present, the panel just
                // goes back.
                if (_quests.Quests.Find(x => x.Uid == "Quest8") != null)
                {
                    ShowPanau();
                    return;
                }
                
                if (_quests.Quests.Find(x => x.Uid == "Quest2_2") != null)
                {
                    ShowFishNet();
                    return;
                }
                
                if (_quests.Quests.Find(x => x.Uid == "Quest5_2") != null)
                {
                    ShowCampFire();
                    return;
                }
                
                _transitions.Back.Fire();
            }
        }

        /// <summary>
        /// Acts only while the player position state is ToAnchor or ToIsland and the uid names a
        /// known item; otherwise the tap does nothing.
        /// </summary>
        private void Make(string stationName, string uid)
        {
            if (_playerPositionManager.PlayerPosition.State != Survival.GlobalMap.Data.Position.ToAnchor && _playerPositionManager.PlayerPosition.State != Survival.GlobalMap.Data.Position.ToIsland)
                return;

            if (_items.List.Find(i => i.Uid.Uid == uid) == null)
                return;

            _transitions.Back.Fire();
            _stationManager.Open(stationName, uid);
        }
        
        private void Craft(string recipe)
        {
            _transitions.Back.Fire();
            _transitions.Crafting.Fire(new CraftingStudiedManager.CraftOpenValue(recipe));
        }

        private void ShowIsland()
        {
            _transitions.Back.Fire();
            _transitions.MapWindow.Fire();
        }

        private void ShowPanau()
        {
            _transitions.Back.Fire();
            UnityEngine.Object.FindObjectOfType<TutorialScene>().OnTutorial08();
        }

        private void ShowFishNet()
        {
            _transitions.Back.Fire();
            UnityEngine.Object.FindObjectOfType<TutorialScene>().OnTutorial2_2();
        }
        
        private void ShowCampFire()
        {
            _transitions.Back.Fire();
            UnityEngine.Object.FindObjectOfType<TutorialScene>().OnTutorial5_2();
        }

        private void Load()
        {
            // With nothing saved, the empty list from the field initializer is kept.
            if (_dataService.Has(QUESTS_KEY))
                _quests = _dataService.GetObject<QuestsJson>(QUESTS_KEY);  
        }
        
        private void Save()
        {
            _dataService.SetObject(QUESTS_KEY, _quests);
        }

        public void StartQuest(QuestEntry entry)
        {
            // A uid already in the list is ignored, so starting a quest twice neither resets nor
            // duplicates it.
            if (Contains(entry.Uid))
                return;

            AddQuest(entry);
            Save();
        }

        /// <summary>
        /// i walks every config condition and j walks the stored visible ones, with j moving only
        /// on visible entries, so stored j lines up with the j-th visible config condition. Counts
        /// only rise and are clamped to [0, Value]. Example: config [hidden, visible Value 5],
        /// entry counts [_, 7], stored [2]: i=0 is skipped, then i=1 with j=0 gives 2 &lt; 7, and
        /// the count becomes 5. It saves even when nothing changed.
        /// </summary>
        public void RefreshQuest(QuestEntry entry)
        {
            int index = _quests.Quests.FindIndex(x => x.Uid == entry.Uid);
            if (index == -1)
                return;
            
            List<Condition> questConditions = _quests.Quests[index].Conditions;
            Quest questConfig = _db.Get(entry.Uid);
            
            for (int i = 0, j = 0; i < questConfig.Conditions.Count && j < questConditions.Count; i++)
            {
                if (!questConfig.Conditions[i].Visible)
                    continue;

                if (questConditions[j].Count < entry.Conditions[i].Count)
                    questConditions[j].Count = Mathf.Clamp((int)entry.Conditions[i].Count, 0, (int)questConfig.Conditions[i].Value);
                j++;
            }
            
            Save();
        }
        
        public void DoneQuest(QuestEntry entry)
        {
            int index = _quests.Quests.FindIndex(x => x.Uid == entry.Uid);
            // FindIndex returns -1 for an unknown uid; the range test turns that into null and the
            // error path.
            QuestJson questJson = index >= _quests.Quests.Count || index < 0 ? null : _quests.Quests[index];
            if (questJson == null)
            {
                Debug.LogErrorFormat("[{0}] can't find done quest {1}. Index = {2}", GetType(), entry.Uid, index );
                return;
            }
                
            // Restamping StartTime orders Done quests by completion time in Refresh. Done is saved
            // before the rewards are offered, so the state persists even if the rewards are never
            // taken.
            questJson.StartTime = DateTime.Now.Ticks;
            questJson.State = State.Done;
            Save();
            OnTake(index);
        }

        /// <summary>
        /// Uses the last quest in the list's current order, from insertion or the last Refresh. It
        /// returns the icon of that quest's first condition whose Count differs from Max by at
        /// least 0.1, and "quest" otherwise. Example: Count 3 and Max 5 differ by 2, so that
        /// condition's icon is returned.
        /// </summary>
        public string GetCurrentIcon()
        {
            if(_quests.Quests.IsEmpty())
                return "quest";

            QuestJson quest = _quests.Quests.Last();
            
            if (quest == null)
                return "quest";

            for (int i = 0; i < quest.Conditions.Count; i++)
            {
                Condition condition = quest.Conditions[i];
                if (Math.Abs(condition.Count - condition.Max) >= 0.1f)
                    return condition.Icon;
            }

            return "quest";
        }
        
        
        [Serializable]
        public class Condition
        {
            public string Icon;
            public double Count;
            public double Max;
            public string Key;
        }

        [Serializable]
        public class Reward
        {
            public Cell Cell;
        }

        [Serializable]
        public class QuestJson
        {
            public string Uid;
                
            public long StartTime;
            public string Icon;
            public List<Condition> Conditions;
            public List<Reward> Rewards;

            public State State;
        }

        [Serializable]
        public class QuestsJson
        {
            public List<QuestJson> Quests;
            
            public QuestsJson()
            {
                Quests = new List<QuestJson>();
            }
        }
        
        [Serializable]
        public enum State
        {
            Done,
            None,
            New,
        }
        
        
        /// <summary>
        /// Bundles the signals OnShow uses: the back signal, plus opening the crafting window with
        /// a recipe and opening the map window.
        /// </summary>
        public class Transitions
        {
            public OpenSignal<CraftingStudiedManager, CraftingStudiedManager.CraftOpenValue> Crafting;
            public OpenSignal<MapComplexManager> MapWindow;
            
            public OnBack Back;

            public Transitions(WindowsController window, OnBack onBack)
            {
                Crafting = window.Window<CraftingStudiedManager, CraftingStudiedManager.CraftOpenValue>();
                MapWindow = window.Window<MapComplexManager>();
                Back = onBack;
            }
        }
    }
}
