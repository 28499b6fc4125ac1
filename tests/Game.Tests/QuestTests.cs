/*
 * Drives the game through TestGame hosts and reads the results from three places: services and
 * signals resolved from the scene's container, keys kept in IDataService, and the text lines
 * host.ScreenLines reports for the UI. Most tests enter through Splash and the Play button, so
 * their waits (the quest at 4 s, the captain's call by 8 s) count from that click. The others load
 * Game directly and fire signals to reach a later state. The game's timers need real time to pass,
 * so some steps poll with sleeps between frames rather than only advancing frames.
 */
using System.Linq;
using System.Threading;
using Acme.Cloud.DataService.Interfaces;
using Containers.Controllers;
using Play;
using Quests;
using Quests.Enums;
using Save;
using Statistics;
using Survival.Signals;
using Xunit;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // Quests, the tutorial and the story dialogs, from the start: Splash, Map (Play), then the Game scene.
    public class QuestTests
    {
        /// <summary>
        /// An expression-bodied property, so it is evaluated on each use and follows whichever game
        /// the latest TestGame.Start opened; the restart test relies on this.
        /// </summary>
        private static DiContainer Scene => TestGame.Scene;

        /// <summary>
        /// Null when no started quest has that uid, which is how tests tell that a quest has not
        /// begun or has already ended.
        /// </summary>
        private static QuestEntry Started(string uid) => Scene.Resolve<QuestManager>().Started.FirstOrDefault(q => q.Uid == uid);

        /// <summary>
        /// Reads 0 when the key has no local entry yet, so a statistic that was never counted
        /// compares as zero instead of failing on null.
        /// </summary>
        private static double Statistic(string key) => TestGame.Resolve<StatisticsManager>().GetLocalEntry(key)?.Total ?? 0;

        // The counted launch makes the tutorial view start the quests 4 s after the HUD opens.
        private static GameHost EnterGame(string saveDir = null)
        {
            // SandboxEnabled is static, so a value left by an earlier test would otherwise carry
            // into this game.
            SaveGameManager.SandboxEnabled = false;
            var host = TestGame.Start("Splash", saveDir);
            // Five seconds lets Splash hand over to the Map menu, where _playButton is clicked.
            host.Wait(5);
            host.Click("_playButton");
            host.Wait(2);
            return host;
        }

        /// <summary>
        /// Takes the one HUD counter line and returns the text after its last ": ". For example,
        /// "..._questCounter: 0/1" gives "0/1". Single throws if the counter is missing or shown
        /// twice.
        /// </summary>
        private static string Counter(GameHost host) =>
            host.ScreenLines().Single(l => l.Contains("_hudQuestPanel(Clone)/_questCounter")).Split(": ").Last();

        // The game's timers run on the clock: let real time pass between frames until the condition holds.
        private static void WaitUntil(GameHost host, System.Func<bool> done)
        {
            // At most 100 rounds of 20 ms sleep plus 0.2 s of frames, about 2 s of wall time. It
            // returns without failing when the limit is hit, so the assertions after it are what
            // catch a condition that never came true.
            for (var i = 0; i < 100 && !done(); i++)
            {
                Thread.Sleep(20);
                host.Wait(0.2f);
            }
        }

        /// <summary>
        /// Takes the call, moves to its second line and closes it: the same three clicks the
        /// captain's dialog test checks one at a time.
        /// </summary>
        private static void AnswerTheCall(GameHost host)
        {
            host.Click("_takeCall");
            host.Click("_continue");
            host.Click("_close");
        }

        [Fact]
        public void TheFirstQuestStartsFourSecondsAfterTheHudOpensAndIsSaved()
        {
            var host = EnterGame();
            // Not started at 3 s but awake by 4.5 s, which brackets the 4 s delay from both sides.
            host.Wait(3);
            Assert.Null(Started("Quest1"));

            host.Wait(1.5f);
            Assert.Equal(QuestState.Awake, Started("Quest1").State);
            Assert.Equal("0/1", Counter(host));
            // The started quest is already written to the save under Quests.Progress.
            Assert.True(Scene.Resolve<IDataService>().Has("Quests.Progress"));
        }

        [Fact]
        public void ClosingTheBackpackFinishesTheFirstQuestWithItsRewardAndExperience()
        {
            var host = EnterGame();
            // By 9 s the quest has started and the call has come, so there is a dialog to answer.
            host.Wait(9);
            AnswerTheCall(host);
            var experience = 0;
            // Sums every experience amount fired from here on, so the 10 below is what the quest's
            // end gives.
            Scene.Resolve<AddExpirience>().Listen(e => experience += e);

            host.WallClock = true; // the quest ends on the game's timer, on the wall clock as play runs it
            host.Click("_backpackButton");
            host.Click("_close");
            host.Wait(0.5f);

            Assert.Null(Started("Quest1"));
            Assert.Equal(1, Statistic("quest.end.Quest1"));
            Assert.Equal(10, experience);
            Assert.Equal(6, Count("Plank"));
            Assert.Contains(host.ScreenLines(), l => l.EndsWith("_itemAdd/_itemTitle: Quest complete"));
        }

        [Fact]
        public void TheEndOfTheFirstQuestStartsTheSecondOnceEvenAfterARestart()
        {
            // One save folder for both hosts, so the second start reads what the first game wrote.
            var save = System.IO.Directory.CreateTempSubdirectory("raft").FullName;
            var host = EnterGame(save);
            host.Wait(9);
            AnswerTheCall(host);
            host.Click("_backpackButton");
            host.Click("_close");
            // The start of Quest2 is polled in real time; the further 16 s of frames run the first
            // game on before it is replaced.
            WaitUntil(host, () => Started("Quest2") != null);
            host.Wait(16);

            // A restart on the same folder must bring back Quest2 alone, with no second Quest1 or
            // Quest2. The counter's 6/10 is the six planks the first quest's reward left, measured
            // against Quest2's ten.
            host = EnterGame(save);
            host.Wait(5);
            Assert.Equal(new[] { "Quest2" }, Scene.Resolve<QuestManager>().Started.Select(q => q.Uid));
            Assert.Equal("6/10", Counter(host));
        }

        [Fact]
        public void TheQuestButtonOpensTheQuestsWindowWithTheQuestProgressAndRewards()
        {
            var host = EnterGame();
            host.Wait(9);
            AnswerTheCall(host);

            host.Click("_questButton");
            // Only lines under the quests view, so the HUD's own quest panel cannot meet the
            // checks below.
            var window = host.ScreenLines().Where(l => l.Contains("_questsView(Clone)/")).ToList();
            Assert.Contains(window, l => l.EndsWith("_questPrefab(Clone)/_title: Quest.Description.Quest1"));
            Assert.Contains(window, l => l.EndsWith("_questPrefab(Clone)/_conditions: 0/1"));
            Assert.Contains(window, l => l.EndsWith("_rewardPrefab(Clone)/_amount: 2"));
            // No take button yet, as the quest's condition still stands at 0/1.
            Assert.DoesNotContain(window, l => l.EndsWith("_questPrefab(Clone)/_take"));

            host.Click("_close");
            Assert.DoesNotContain(host.ScreenLines(), l => l.Contains("_questsView(Clone)/"));
        }

        [Fact]
        public void TheHudQuestButtonIsBlockedWhileASharkAttacks()
        {
            var host = EnterGame();
            host.Wait(9);
            AnswerTheCall(host);

            // True marks an attack under way; while it holds, the click opens nothing, and firing
            // false lets the same click through.
            Scene.Resolve<Acme.Gui.Signals.SharkAttacked>().Fire(true);
            host.Click("_questButton");
            Assert.DoesNotContain(host.ScreenLines(), l => l.Contains("_questsView(Clone)/"));

            Scene.Resolve<Acme.Gui.Signals.SharkAttacked>().Fire(false);
            host.Click("_questButton");
            Assert.Contains(host.ScreenLines(), l => l.Contains("_questsView(Clone)/"));
        }

        [Fact]
        public void OnAFirstLaunchTheTutorialViewLoadsTheQuestsAtOnceAndStartsNone()
        {
            // Loading Game without the Splash and Play flow: the quests are loaded at once, but
            // even after 6 s none has started.
            var host = EnterGameDirectly();
            Assert.True(Scene.Resolve<QuestManager>().IsLoaded);
            Assert.True(Tutorial.UITutorialView.IsStart);

            host.Wait(6);
            Assert.Empty(Scene.Resolve<QuestManager>().Started);
            // quest.first.start stays at 0, so no first-quest start was counted either.
            Assert.Equal(0, Statistic("quest.first.start"));
        }

        [Fact]
        public void TheGuidedStepsPutTheHandOnTheBackpackButtonThenOnTheBackpacksClose()
        {
            var host = EnterGame();
            host.Wait(9);
            AnswerTheCall(host);
            // This observer holds the element the tutorial points at, as a path plus a component
            // uid; the checks join the two with "/".
            var select = Scene.Resolve<Observer.ObserverManager>().GetObserver<InteractableInterface.Select>("ComponentSelect");

            Assert.Equal("Main.Hud/Backpack", select.Value.Path + "/" + select.Value.ComponentUid);
            Assert.Contains(host.ScreenLines(), l => l.EndsWith("_hudControls(Clone)/_selecterPref(Clone)/_frame"));

            host.Click("_backpackButton");
            host.Wait(0.1f);
            Assert.Equal("Main.Backpack/Close", select.Value.Path + "/" + select.Value.ComponentUid);
            Assert.Contains(host.ScreenLines(), l => l.EndsWith("_backpack(Clone)/_selecterPref(Clone)/_frame"));
            // Once the backpack is open, the guided steps' progress is already saved under
            // Interactable.Tutorial.
            Assert.True(Scene.Resolve<IDataService>().Has("Interactable.Tutorial"));

            host.Click("_close");
            host.Wait(0.1f);
            // Closing the backpack ends the guided steps, and no selection frame is left anywhere
            // on screen.
            Assert.DoesNotContain(host.ScreenLines(), l => l.Contains("_selecterPref(Clone)/"));
        }

        [Fact]
        public void TheFirstQuestPutsTheTutorialBoxBeforeThePlayerAndClearsItWhenDone()
        {
            var host = EnterGame();
            Vector3? lookedAt = null;
            // Keeps the last point the player is made to look at. The listener is set before the 5
            // s wait, so the turn toward the box is not missed.
            Scene.Resolve<PlayerLookAt>().Listen((point, time) => lookedAt = point);
            host.Wait(5);

            var box = GameObject.Find("TutorialBox(Clone)");
            Assert.NotNull(box.GetComponent<Survival.Components.PickableComponent>());
            Assert.Equal(box.transform.position, lookedAt);

            host.Wait(4);
            AnswerTheCall(host);
            host.Click("_backpackButton");
            host.Click("_close");
            // The box goes once Quest1 ends; WaitUntil waits for that in real time, and the short
            // wait after it gives a frame for the removal.
            WaitUntil(host, () => Started("Quest1") == null);
            host.Wait(0.1f);
            Assert.Null(GameObject.Find("TutorialBox(Clone)"));
        }

        [Fact]
        public void TheCaptainCallsWhenTheFirstQuestStartsAndTheDialogEndsWithClose()
        {
            var host = EnterGame();
            host.Wait(8);
            // By 8 s the call is ringing, with the captain's name on the telephone panel.
            Assert.Contains(host.ScreenLines(), l => l.EndsWith("_dialogView(Clone)/_telephone/_name: Character.Captain.Name"));

            host.Click("_takeCall");
            Assert.Contains(host.ScreenLines(), l => l.EndsWith("_dialogView(Clone)/_leftPanel/_text: Dialog.Quest1.0"));
            host.Click("_continue");
            Assert.Contains(host.ScreenLines(), l => l.EndsWith("_dialogView(Clone)/_rightPanel/_text: Dialog.Quest1.1"));
            host.Click("_close");

            Assert.DoesNotContain(host.ScreenLines(), l => l.Contains("_dialogView(Clone)/"));
            // The finished dialog is counted once, under Dialog.Quest1.done.
            Assert.Equal(1, TestGame.Resolve<StatisticsManager>().Get("Dialog.Quest1.done"));
        }

        // The tent of an island, as the island's prefab holds it: an interaction object that is there from the start.
        private static System.Action PlaceTent(GameHost host)
        {
            // Builds the tent as a bare GameObject and fills the component's serialized fields
            // from JSON, as a prefab would. It then injects the object so the container can supply
            // what its components need.
            var tent = new GameObject("Tent");
            var component = tent.AddComponent<InteractionObjects.InteractionObjectComponent>();
            JsonUtility.FromJsonOverwrite("{\"Uid\": \"Tent\", \"_enableOnStart\": true}", component);
            Scene.InjectGameObject(tent);
            // One frame for the tent to set itself up and for its marker to appear.
            host.Wait(0.1f);
            // Single fails the test if the tent's marker is missing or appears twice.
            var marker = Object.FindObjectsOfType<InteractableInterface.StandartView.InteractableComponentMarker>()
                .Where(m => m.name == "_marker(Clone)").Single(m => m.ComponentUid == "Tent");
            // Each call of the returned action is one tap: a pointer click sent up the marker's
            // hierarchy, then 1 s of frames for the tent to react.
            return () =>
            {
                ExecuteEvents.ExecuteHierarchy(marker.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
                host.Wait(1);
            };
        }

        /// <summary>
        /// Counts one item type in the StackContainer the scene resolves without an id.
        /// </summary>
        private static int Count(string item) => Scene.Resolve<StackContainer>().Count(new Things.Models.ThingType(item));

        /// <summary>
        /// The index-th object named _prefab(Clone) whose grandparent is the given panel, in the
        /// order PlayerLoop.AllObjects(false) returns them.
        /// </summary>
        private static GameObject Cell(string panel, int index) => PlayerLoop.AllObjects(false)
            .Where(g => g.name == "_prefab(Clone)" && g.transform.parent?.parent?.name == panel).ElementAt(index);

        private static GameHost EnterGameDirectly()
        {
            SaveGameManager.SandboxEnabled = false;
            var host = TestGame.Start("Game");
            host.Wait(0.2f);
            return host;
        }

        [Fact]
        public void AnItemQuestEndsOnlyWhenTheBackpackHoldsEnough()
        {
            var host = EnterGameDirectly();
            // Wakes Quest2 without the Quest1 chain; the counter then shows the planks already
            // held, 4 of 10.
            Scene.Resolve<Quests.Signals.QuestSignals>().Awake.Fire("Quest2");
            host.Wait(3);
            Assert.Equal("4/10", Counter(host));

            // 4 + 5 = 9 planks, still short of 10, so the quest stays started.
            Scene.Resolve<AddItem>().Fire("Plank", 5);
            host.Wait(3);
            Assert.Equal("9/10", Counter(host));
            Assert.NotNull(Started("Quest2"));

            // The tenth plank meets the condition: the quest ends, and its reward leaves 4 ropes.
            Scene.Resolve<AddItem>().Fire("Plank", 1);
            WaitUntil(host, () => Started("Quest2") == null);
            Assert.Null(Started("Quest2"));
            Assert.Equal(4, Count("Rope"));
        }

        // Past the zombie the tutorial asks for a Radar (Quest7), whose islands let Quest8 lead to the tutorial island;
        // landing there starts Quest12, which ends the tutorial, and the way back to the raft finishes it.
        [Fact]
        public void AfterTheZombieARadarLeadsToTheTutorialIslandAndTheWayBackEndsTheTutorial()
        {
            var host = EnterGameDirectly();
            // Counting Quest6 as ended is enough to start Quest7 without playing the quests before
            // it.
            Scene.Resolve<Statistics.Signals.StatisticsAdd>().Fire("quest.end.Quest6", 1);
            host.Wait(0.5f);
            Assert.NotNull(Started("Quest7"));

            // 6 scrap and 4 plastic to craft the Radar with.
            Scene.Resolve<AddItem>().Fire("Scrap", 6);
            Scene.Resolve<AddItem>().Fire("Plastic", 4);
            // 1 s after each tap lets the next button appear before it is clicked.
            foreach (var tap in new[] { "_craftingButton", "Radar.Name", "_buttonCraftEnabled", "ActionButton", "_okButton" })
            {
                host.Click(tap);
                host.Wait(1);
            }

            WaitUntil(host, () => Started("Quest8") != null);
            host.Wait(2);
            host.Click("Sandbank(Clone)"); // the tutorial island, which the camera turned to
            host.Click("_ok");
            host.Wait(25);
            WaitUntil(host, () => Started("Quest12") != null);
            // A running Quest12 is not yet the end: TutorialDone stays false until that quest
            // ends.
            Assert.False(EventQuestStarter.TutorialDone);

            // Off the island's edge: the way back to the raft.
            host.Drag("_joystickMove", 0, -100, 12);
            host.Click("_ok");
            host.Wait(2);
            WaitUntil(host, () => Started("Quest12") == null);
            // The end of Quest12 is counted once and sets the static TutorialDone.
            Assert.Equal(1, Statistic("quest.end.Quest12"));
            Assert.True(EventQuestStarter.TutorialDone);
        }

        [Fact]
        public void TappingTheTentsMarkerCountsTheTalkAndTheStrangerSpeaks()
        {
            var host = EnterGameDirectly();
            var tap = PlaceTent(host);

            // The first tap is a greeting: it counts Interaction.Tent.hello and opens the tent's
            // dialog.
            tap();
            Assert.Equal(1, TestGame.Resolve<StatisticsManager>().Get("Interaction.Tent.hello"));
            Assert.Contains(host.ScreenLines(), l => l.EndsWith("_dialogView(Clone)/_leftPanel/_text: Dialog.Tent.0"));

            host.Click("_close");
            host.Wait(1);
            Assert.DoesNotContain(host.ScreenLines(), l => l.Contains("_dialogView(Clone)/"));
        }

        [Fact]
        public void TheTentGivesPlanksThenTradesScrapForARope()
        {
            var host = EnterGameDirectly();
            var tap = PlaceTent(host);
            tap();
            host.Click("_close");

            // The second tap offers 3 planks. Taking them all gives 4 + 3 = 7 and counts one
            // Give.Tent.
            tap();
            Assert.Contains(host.ScreenLines(), l => l.EndsWith("_dropContainer(Clone)/_inventory/_prefab(Clone)/_label: 3"));
            host.Click("_onTakeAll");
            host.Wait(0.5f);
            Assert.Equal(7, Count("Plank"));
            Assert.Equal(1, TestGame.Resolve<StatisticsManager>().Get("Give.Tent"));

            // The third tap asks for scrap in exchange for a rope; taking it leaves 1 rope and 2
            // scrap.
            tap();
            Assert.Contains(host.ScreenLines(), l => l.EndsWith("_uiUnknownContainer(Clone)/_required/_prefab(Clone)/_name: Rope.Name"));
            host.Click("_onTakeAll");
            host.Wait(0.5f);
            Assert.Equal(1, Count("Rope"));
            Assert.Equal(2, Count("Scrap"));
        }

        [Fact]
        public void TheLockedChestTakesItsItemsAndPaysItsDublons()
        {
            var host = EnterGameDirectly();
            // Three taps, as in the test above, take the tent past its greeting, gift and trade,
            // so the next tap opens the locked chest.
            var tap = PlaceTent(host);
            tap();
            host.Click("_close");
            tap();
            host.Click("_onTakeAll");
            tap();
            host.Click("_onTakeAll");
            var players = TestGame.Resolve<Survival.Controllers.PlayerManager>();
            // Dublons before the unlock, so that the check below sees only the 10 the chest pays.
            var dublons = players.GetPlayerJson().Dublon;

            tap();
            // A red 0/2: neither required item is in place yet.
            Assert.Contains(host.ScreenLines(), l => l.EndsWith("_longUnlockPanel(Clone)/_container/_prefab(Clone)/_count: <color=#FF0000>0</color>/2"));
            // Inventory cells 0 and 2 go onto the panel's two slots; after both drags, each slot
            // reads 2/2.
            Drag(Cell("_inventoryExtendable(Clone)", 0), Cell("_longUnlockPanel(Clone)", 0));
            Drag(Cell("_inventoryExtendable(Clone)", 2), Cell("_longUnlockPanel(Clone)", 1));
            Assert.Equal(2, host.ScreenLines().Count(l => l.EndsWith("_longUnlockPanel(Clone)/_container/_prefab(Clone)/_count: 2/2")));

            // The unlock button is found by name under the panel and clicked through the event
            // system.
            var button = PlayerLoop.AllObjects(false).First(g => g.name == "_button" && g.transform.parent.name == "_longUnlockPanel(Clone)");
            ExecuteEvents.ExecuteHierarchy(button, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
            host.Wait(1);
            Assert.Equal(dublons + 10, players.GetPlayerJson().Dublon);
            // Planks fall from the 7 the tent gave to 5, so the unlock took 2 of them.
            Assert.Equal(5, Count("Plank"));
            Assert.Contains(host.ScreenLines(), l => l.EndsWith("_longUnlockDone(Clone)/_amountDublonsText: 10"));
        }

        // A finger drags one cell onto another.
        private static void Drag(GameObject from, GameObject to)
        {
            // Calls the cell's handlers in the order a real gesture would (down, begin, end), with
            // pointerEnter set to the target so that the end of the drag lands on it.
            var cell = from.GetComponent<Survival.Widgets.UI.Cells_Controllers.UIDragItemCell>();
            var data = new PointerEventData(EventSystem.current) { pointerEnter = to };
            cell.OnPointerDown(data);
            cell.OnBeginDrag(data);
            cell.OnEndDrag(data);
        }
    }
}
