/*
 * Turns gameplay, ad, purchase and quest happenings into AnalyticsManager events, most of them
 * carrying a one-entry parameter dictionary built by GetDictionary. Alongside it keeps a few
 * values in IDataService so that some events report running totals or fire once per saved state: a
 * list of already-sent event names, the number of islands returned from, island deaths, shown
 * videos, a first-seen time and spent coins. The constructor restores the sent list, the island
 * count and the floating-item list, so the data service must be usable before this object is
 * built. One-shot events call IsAlreadySend first and add their name to the list after sending.
 */
using Acme.Analytics;
using Acme.Cloud.DataService.Interfaces;
using Acme.Localization.Controllers;
using Acme.Localization.Enums;
using Save;
using Survival;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using static Acme.Analytics.AnalyticsManager;

namespace Adrvertise
{
    public class AnalyticsRaft
    {
        private readonly AnalyticsManager _analyticsManager;
        private readonly IDataService _dataService;
        private readonly LocalizationManager _localization;

        /// <summary>
        /// Wrapper so the sent-event list can be stored as one object under SAVE_EVENTS; it holds
        /// the names that IsAlreadySend checks, such as tracking_level_up_3 or
        /// finish.&lt;quest&gt;.
        /// </summary>
        [Serializable]
        private class LastEvents
        {
            public List<string> LastSendEvents = new List<string>();
        }

        private LastEvents _lastSendEvents = new LastEvents();
        private const string SAVE_EVENTS = "save.last.events";
        private const string SAVE_ISLANDS = "save.visited.islands";
        private const string SAVE_ITEMS = "save.floating.items.counter";
        private const string SAVE_TUTORIAL_DEATH = "save.tutorial.death";
        private const string SAVE_SHOW_VIDEO = "save.show.video.5";
        private const string SAVE_TIME_IN_GAME = "save.time.in.game";

        private const string SAVE_SPENT_COINS = "save.spent.coins.20";
        /// <summary>
        /// Count of islands the player has come back from, loaded from SAVE_ISLANDS and raised by
        /// OnIslandGoBack; GetVisitedIslands reports it plus one.
        /// </summary>
        private int _visitedIslands;

        public AnalyticsRaft(AnalyticsManager analyticsManager, IDataService dataService, LocalizationManager localization)
        {
            _analyticsManager = analyticsManager;
            _dataService = dataService;
            _localization = localization;
            LoadEvents();
            LoadIslands();
            LoadItems();
        }

        #region Sandbox

        public void SandboxUnlock()
        {
            _analyticsManager.Event("game.sandbox", GetDictionary("unlock",string.Empty));
        }

        public void SandboxStart()
        {
            _analyticsManager.Event("game.sandbox", GetDictionary("start", string.Empty));
        }

        #endregion

        #region CraftMachine

        public void OnCraftResources(string resource)
        {
            _analyticsManager.Event("game.craft.resources", GetDictionary("resource", resource));
        }

        public void OnCraftBuilding(string buildingName)
        {
            _analyticsManager.Event("game.craft.building", GetDictionary("building",buildingName));
        }

        public void OnStudyRecipe(string recipeName)
        {
            _analyticsManager.Event("game.craft.research", GetDictionary("recipe",recipeName));
        }

        public void OnBuildingUpgrade(string buildingName, int level)
        {
            // The building name is the key and the level goes into the value, so level 3 gives {
            // buildingName: "level3" }; Dictionary.Add throws ArgumentNullException if
            // buildingName is null, and the same holds for OnBuildingExtendCells.
            _analyticsManager.Event("game.craft.upgrade", GetDictionary(buildingName, "level"+level));
        }

        public void OnBuildingExtendCells(string buildingName, int count)
        {
            _analyticsManager.Event("game.craft.process", GetDictionary(buildingName, "count" + count));
        }

        #endregion

        #region Dublons

        public void OnDublonSubstract(string placement)
        {
            _analyticsManager.Event("ad.coins.spend", GetDictionary("placement", placement));
        }

        public void OnDublonAdd(string placement)
        {
            // Null or empty placements are dropped without an event, unlike OnDublonSubstract,
            // which sends whatever it gets.
            if (string.IsNullOrEmpty(placement)) return;
            _analyticsManager.Event("ad.coins.get", GetDictionary("placement", placement));
        }

        #endregion

        #region Shark

        public void SharkRaftAttack()
        {
            _analyticsManager.Event("game.shark", GetDictionary("attack_raft", string.Empty));
        }

        public void SharkAwayOfRaft()
        {
            _analyticsManager.Event("game.shark", GetDictionary("away", string.Empty));
        }

        public void SharkDestructPieceOfRaft()
        {
            _analyticsManager.Event("game.shark", GetDictionary("destruction_raft", string.Empty));
        }

        public void SharkKilled()
        {
            _analyticsManager.Event("game.shark", GetDictionary("killed", string.Empty));
        }

        #endregion

        #region Quest

        public void GetFloatingItem(IPickable pickable)
        {
        }

        public void SpawnFloatingItem(string uid)
        {
        }

        #endregion

        #region Island

        public void OnIslandStart()
        {
            // The parameter is nested: the event carries { count: { travel.count: n } }, where n
            // is the number of the trip now starting.
            var params1 = GetDictionary("travel.count", GetVisitedIslands().ToString());
            _analyticsManager.Event("game.island.travel", new Dictionary<string, object> { { "count", params1 } });
        }

        public int GetVisitedIslands()
        {
            // Counts the island now being travelled to as well, so after two returns it gives 3.
            return _visitedIslands + 1;
        }

        public void OnIslandComplete()
        {
            _analyticsManager.Event("game.island.travel", GetDictionary("complete", string.Empty));
        }

        public void OnIslandSpeedup(string type)
        {
            _analyticsManager.Event("game.island.travel", GetDictionary("speedup", type));
        }

        public void OnIslandDie()
        {
            // Death counter kept under SAVE_TUTORIAL_DEATH: a missing key counts as zero, so the
            // first death reports "1" and the next "2"; the new value is sent first and then
            // stored and saved.
            var count = 0;
            if (_dataService.Has(SAVE_TUTORIAL_DEATH))
            {
                count = _dataService.GetInt(SAVE_TUTORIAL_DEATH);
            }
            count++;
            _analyticsManager.Event("game.island.travel", GetDictionary("die", count.ToString()));
            _dataService.SetInt(SAVE_TUTORIAL_DEATH,count);
            _dataService.Save();
        }

        public void OnIslandGoBack()
        {
            _analyticsManager.Event("game.island.travel", GetDictionary("goback", string.Empty));
            // The return is counted after the event is sent and saved at once, so the next
            // OnIslandStart reports a trip number one higher.
            _visitedIslands++;
            SaveIslands();
        }

        public void OnDeathInTutorial()
        {
            _analyticsManager.Event("island.spider.die");
        }


        #endregion

        #region Other

        public void NeedProcessesWindow()
        {
            _analyticsManager.Event("games.processes.need");
        }

        public void BuyProcess(int time)
        {
            _analyticsManager.Event("games.processes.add", GetDictionary("time", time.ToString()));
        }

        public void OpenSpecialOffer()
        {
            _analyticsManager.Event("ab.show.windows");
        }

        public void CloseSpecialOffer()
        {
            _analyticsManager.Event("ab.push.close");
        }

        public void ClickOnPurchseInSpecialOffer()
        {
            _analyticsManager.Event("ab.push.purchase");
        }

        public void PlaceButtonSpecialOffer(int place)
        {
            var s = place == 0 ? "button_up" : "button_down";
        }

        public void SendAdvertiseIsReady()
        {
            Debug.Log("[Raft] Video preload OK!");
            _analyticsManager.Event("ad.preload.vast.complete");
        }

        public void BuildConstruction(string construction)
        {
            // Only these three exact, case-sensitive names produce an event, named
            // tracking_building_ plus the name; any other name sends nothing.
            if (construction == "Furnace" || construction == "Campfire" || construction == "Sawmill")
            {
                var s = "tracking_building_" + construction;
                _analyticsManager.Event(s);
            }
        }

        public void ShowVideo()
        {
            // Raises the stored video count by one and saves it before the threshold checks, which
            // read it back from the data service.
            var count = 0;
            if (_dataService.Has(SAVE_SHOW_VIDEO))
            {
                count = _dataService.GetInt(SAVE_SHOW_VIDEO);
            }
            count++;
            _dataService.SetInt(SAVE_SHOW_VIDEO, count);
            _dataService.Save();
            // Each threshold fires only when the count equals it exactly, so the 1st, 2nd and 5th
            // videos send tracking_ad_vast_count_1, _2 and _5, and no other video sends anything.
            ShowVideo(1);
            ShowVideo(2);
            ShowVideo(5);
        }

        private void ShowVideo(int quantity)
        {
            var s = "tracking_ad_vast_count_" + quantity;
            // A sent threshold is added to the in-memory list only; it is written to storage when
            // a later SaveEvents call writes the whole list.
            if (IsAlreadySend(s)) return;
            var videOCount = 0;
            if (_dataService.Has(SAVE_SHOW_VIDEO))
            {
                videOCount = _dataService.GetInt(SAVE_SHOW_VIDEO);
            }
            if (videOCount == quantity)
            {
                _analyticsManager.Event(s);
                _lastSendEvents.LastSendEvents.Add(s);
            }
        }

        /// <summary>
        /// Sends tracking_level_up_&lt;level&gt; once per level value; reaching the same level
        /// again sends nothing. As with the video thresholds, the name is stored by the next
        /// SaveEvents call rather than here.
        /// </summary>
        public void UpLevel(int level)
        {
            var s = "tracking_level_up_" + level;
            if (IsAlreadySend(s)) return;
            _analyticsManager.Event(s);
            _lastSendEvents.LastSendEvents.Add(s);
        }

        public void TutorialEnd()
        {
            _analyticsManager.Event("tracking_tutorial_complete");
        }

        #endregion

        #region Retention
        /// <summary>
        /// The first call only records the current tick count as the start time and sends nothing.
        /// Later calls test 3, 2 and then 1 days, stopping at the first that is already sent or now
        /// due. A player first seen again after 50 hours therefore gets tracking_retention_2, and
        /// from then on day 1 is never checked.
        /// </summary>
        public void PlayerInGameRetention()
        {
            if (!_dataService.Has(SAVE_TIME_IN_GAME))
            {
                _dataService.SetLong(SAVE_TIME_IN_GAME,DateTime.Now.Ticks);
                _dataService.Save();
                return;
            }
            if (PlayerInGame(3)) return;

            if (PlayerInGame(2)) return;

            PlayerInGame(1);
        }

        private bool PlayerInGame(int days)
        {
            var s = "tracking_retention_" + days;
            // Returns true for an already-sent day too, which is what makes the caller stop at the
            // longest day already reported.
            if (IsAlreadySend(s)) return true;

            var ts = DateTime.Now.Ticks - _dataService.GetLong(SAVE_TIME_IN_GAME);
            // Elapsed whole hours by integer division, so 47 hours 59 minutes gives 47; day n is
            // due from 24 * n hours, so that value is not yet day 2.
            var dt = ts / TimeSpan.TicksPerSecond / 60 / 60;
            if (dt >= 24 * days)
            {
                _analyticsManager.Event(s);
                _lastSendEvents.LastSendEvents.Add(s);
                SaveEvents();
                return true;
            }
            return false;
        }
        #endregion

        #region Dublon

        public void PlayerSpend20Coins(int coins)
        {
            // Once the event has been sent the method returns at once, so the spent-coin total
            // stops growing.
            if (IsAlreadySend("tracking_ad_coins_spent_20")) return;

            var spentCoins = 0;
            if (_dataService.Has(SAVE_SPENT_COINS))
            {
                spentCoins = _dataService.GetInt(SAVE_SPENT_COINS);
            }

            // Coins add up across calls and are saved on each call; the event fires on the call
            // that brings the total to 20 or more, e.g. 15 then 7 fires on the second call with
            // 22.
            spentCoins += coins;

            _dataService.SetInt(SAVE_SPENT_COINS, spentCoins);

            _dataService.Save();

            if (spentCoins >= 20)
            {
                _analyticsManager.Event("tracking_ad_coins_spent_20");
                _lastSendEvents.LastSendEvents.Add("tracking_ad_coins_spent_20");
                SaveEvents();
            }
        }

        #endregion

        #region Location


        public void OpenLocation(int count)
        {
            // Same nested layout as OnIslandStart: { count: { anchor.count: count } }.
            var params1 = GetDictionary("anchor.count", count.ToString());
            _analyticsManager.Event("game.island.anchor.",new Dictionary<string, object>(){{"count",params1}});
        }

        #endregion

        #region Quests

        public void StartQuest(string questUid)
        {
            // Each quest start is reported once per stored sent-list; the dedup key start.<name>
            // is separate from the parameter key <name>.start that goes out in the event.
            var questName = GetQuestName(questUid);
            var eventName = "start."+questName;
            if (IsAlreadySend(eventName)) return;
            _analyticsManager.Event("game.quest.steps", GetDictionary(questName + ".start",string.Empty));
            _lastSendEvents.LastSendEvents.Add(eventName);
            SaveEvents();
        }

        public void FinishQuest(string questUid)
        {
            var questName = GetQuestName(questUid);
            var eventName = "finish." + questName;
            if (IsAlreadySend(eventName)) return;
            _analyticsManager.Event("game.quest.steps", GetDictionary(questName + ".finish", string.Empty));
            _lastSendEvents.LastSendEvents.Add(eventName);
            SaveEvents();
        }

        public void FinishStep(string questUid, int stepIndex)
        {
            var questName = GetQuestName(questUid);
            var eventName = "finish." + questName + "." + stepIndex;
            if (IsAlreadySend(eventName)) return;
            // The sub-step parameter looks like <name>Sub<index>.finish, e.g. step 2 of
            // find_lost_raft gives find_lost_raftSub2.finish, while its dedup key is
            // finish.find_lost_raft.2.
            var name = questName + "Sub" + stepIndex + ".finish";
            _analyticsManager.Event("game.quest.steps", GetDictionary(name,string.Empty));
            _lastSendEvents.LastSendEvents.Add(eventName);
            SaveEvents();
        }

        /// <summary>
        /// Builds a short event name from the quest's English localized title; the literal result
        /// "Exception" is taken as a missing entry, and the uid is then returned unchanged.
        /// </summary>
        private string GetQuestName(string questUid)
        {
            var localize = _localization.Get("Quest.Name", questUid, Language.EN);
            if (localize == "Exception") return questUid;
            // Words are split on single spaces and only words longer than three characters are
            // kept, each followed by an underscore. "Find the Lost Raft" keeps Find, Lost and
            // Raft, giving Find_Lost_Raft_, which becomes find_lost_raft once the trailing
            // underscore is cut and the text is lowercased.
            var words = localize.Split(' ');
            StringBuilder eventName = new StringBuilder();
            foreach (var word in words)
            {
                if (word.Length > 3)
                {
                    eventName.Append(word).Append("_");
                }
            }

            // If every word has three characters or fewer, the returned text is the error message,
            // and callers then build their event names from it.
            if (string.IsNullOrEmpty(eventName.ToString()))
            {
                Debug.LogError("Add localization to quest " + questUid);
                return "Add localization to quest " + questUid;
            }
            // The trailing underscore is cut before the 20-character cap, so a cap that lands just
            // after a word can leave an underscore at the end.
            if (eventName[eventName.Length - 1] == '_')
                eventName.Length--;
            if (eventName.Length > 20)
                eventName.Length = 20;
            return eventName.ToString().ToLower();
        }

        #endregion

        #region SplashScreen

        public void SplashScreenStart()
        {
            _analyticsManager.Event("game.quest.steps", GetDictionary("splashscreen.start",string.Empty));
        }

        #endregion

        #region Events

        public void OnTutorialEvent(string name)
        {
        }

        #endregion

        #region OnTutorialStep

        public void OnTutorialStep(string step)
        {
        }

        #endregion

        #region NewYearEvent

        public enum TypeNewYearPurchases
        {
            Hook,
            Skin,
            Video,
            Small,
            Big
        }

        public void NewYearPurchases(TypeNewYearPurchases type)
        {
            _analyticsManager.Event("games.christmas", GetDictionary(type.ToString().ToLower(), string.Empty));
        }

        public void NewYearBallsPurchases(TypeNewYearPurchases type)
        {
            var param = GetDictionary(type.ToString().ToLower(), string.Empty);
            // Nests the purchase type under get_balls, e.g. { get_balls: { hook: "" } } for Hook,
            // which keeps it apart from NewYearPurchases on the same event.
            _analyticsManager.Event("games.christmas", new Dictionary<string, object>(){{"get_balls",param}});
        }

        #endregion

        #region Respawn

        public void PlayerRespawn(RespawnType type)
        {
            _analyticsManager.Event("player.respawn", GetDictionary("type", type.ToString()));
        }

        #endregion

        #region SuperBox

        public void SuperboxPrizeReceive(string item)
        {
            _analyticsManager.Event("game.gacha", GetDictionary("drop", item));
        }

        #endregion

        #region Subscription

        public enum SubscriptionType
        {
            first_time,
            shop
        }

        public enum SubscriptionEvents
        {
            impression,
            closed,
            restore,
            click,
            confirmed
        }

        /// <summary>
        /// Without a period the event is flat, e.g. { first_time: "click" }; with a period it is
        /// nested as { type: { event: lowercased period } }, e.g. { shop: { confirmed: ... } }.
        /// </summary>
        public void Subscription(SubscriptionType type, SubscriptionEvents sEvent, SubscriptionManager.SubscriptionPeriod period = SubscriptionManager.SubscriptionPeriod.NONE)
        {
            if (period == SubscriptionManager.SubscriptionPeriod.NONE)
            {
                _analyticsManager.Event("subscription", GetDictionary(type.ToString(), sEvent.ToString()));
                return;
            }
            var param = GetDictionary(sEvent.ToString(), period.ToString().ToLower());
            _analyticsManager.Event("subscription", new Dictionary<string, object>() {{type.ToString(), param}});
        }

        #endregion

        #region Death

        public void SendDeathEvent(string kind, RespawnType respawnType)
        {
            var rType = string.Empty;
            // Only the Free, Video and Dublon respawn types are reported, by their lowercased
            // names; any other type returns without an event.
            switch (respawnType)
            {
                case RespawnType.Free:
                    rType = respawnType.ToString().ToLower();
                    break;
                case RespawnType.Video:
                    rType = respawnType.ToString().ToLower();
                    break;
                case RespawnType.Dublon:
                    rType = respawnType.ToString().ToLower();
                    break;
                default: return;
            }

            _analyticsManager.Event("game.death", new Dictionary<string, object> { { "reason", kind }, { "resurrection",rType} });
        }

        #endregion

        private bool IsAlreadySend(string eventName)
        {
            // Linear search with an exact, case-sensitive comparison over every name sent so far.
            var find = _lastSendEvents.LastSendEvents.FindIndex(x => x.Equals(eventName));
            return find != -1;
        }

        private Dictionary<string, object> GetDictionary(string key, string value)
        {
            // Builds a new one-entry dictionary on each call; Dictionary.Add throws
            // ArgumentNullException for a null key, so callers must pass a non-null key.
            var reason = new Dictionary<string, object>();
            reason.Add(key, value);
            return reason;
        }

        #region Save Events

        private void SaveEvents()
        {
            // Writes the whole sent-name list and saves the data service, so every one-shot name
            // added since the last call is stored with it.
            _dataService.SetObject(SAVE_EVENTS,_lastSendEvents);
            _dataService.Save();
        }

        private void LoadEvents()
        {
            // A null result from GetObject is replaced below with an empty list, so IsAlreadySend
            // and the Add calls can rely on a list being present.
            if (_dataService.Has(SAVE_EVENTS))
            {
                _lastSendEvents = _dataService.GetObject<LastEvents>(SAVE_EVENTS);
            }

            if (_lastSendEvents == null)
            {
                _lastSendEvents = new LastEvents();
            }
        }

        private void LoadIslands()
        {
            _visitedIslands = _dataService.GetInt(SAVE_ISLANDS);
        }

        private void SaveIslands()
        {
            _dataService.SetInt(SAVE_ISLANDS, _visitedIslands);
            _dataService.Save();
        }

        /// <summary>
        /// Resets the island count to zero and saves it, so the next trip reports 1 again.
        /// </summary>
        public void DeleteIslands()
        {
            _visitedIslands = 0;
            SaveIslands();
        }
        #endregion

        #region Items

        /// <summary>
        /// Per-item counter, stored together with the others as one FloatingItems object under
        /// SAVE_ITEMS.
        /// </summary>
        [Serializable]
        private class FloatingItem
        {
            public string Uid;
            public int Count;
        }
        [Serializable]
        private class FloatingItems
        {
            public List<FloatingItem> Items = new List<FloatingItem>();
        }

        private FloatingItems _floatingItems = new FloatingItems();
        
        private void SaveItems()
        {
            _dataService.SetObject(SAVE_ITEMS, _floatingItems);
            _dataService.Save();
        }

        /// <summary>
        /// Same restore rule as LoadEvents: a missing key keeps the empty list, and a null result
        /// is replaced by a new one.
        /// </summary>
        private void LoadItems()
        {
            if (_dataService.Has(SAVE_ITEMS))
            {
                _floatingItems = _dataService.GetObject<FloatingItems>(SAVE_ITEMS);
            }

            if (_floatingItems == null)
            {
                _floatingItems = new FloatingItems();
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Each photo action is a separate parameter key on the single game.photo event.
        /// </summary>
        public void PhotoOpen()
        {
            _analyticsManager.Event("game.photo", GetDictionary("open", string.Empty));
        }

        public void PhotoCreate()
        {
            _analyticsManager.Event("game.photo", GetDictionary("create", string.Empty));
        }

        public void PhotoDownload()
        {
            _analyticsManager.Event("game.photo", GetDictionary("download", string.Empty));
        }

        public void PhotoShare()
        {
            _analyticsManager.Event("game.photo", GetDictionary("share", string.Empty));
        }

        #endregion
    }
}
