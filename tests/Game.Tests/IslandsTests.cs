/*
 * Plays the islands part of the game end to end through a GameHost, clicking named screen objects
 * and waiting game time, then checks state through services resolved from the Zenject container.
 * Most tests begin with StartWithRadar, which builds a Radar, writes a started quest into the data
 * service, saves and restarts on the same folder, so the reloaded game has both. Tests that check
 * persistence restart again from Application.persistentDataPath. SaveGameManager.SandboxEnabled
 * and AdNetwork.Answer are static and carry from one start to the next, so the ads answer is put
 * back in a finally block.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Signals;
using Construct;
using Construct.Controllers;
using Construct.Model;
using Containers.Controllers;
using Markers;
using Markers.Models;
using Markers.Signals;
using Play;
using Save;
using Statistics;
using Survival.Controllers;
using Survival.GlobalMap;
using Survival.GlobalMap.Data;
using Survival.GlobalMap.MapView.MapWindowView;
using Survival.Islands;
using Survival.Islands.ResOnIsland;
using Survival.Islands.ResOnIsland.Model;
using Survival.Models;
using Survival.Signals;
using Survival.Views;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Zenject;
using Index = Survival.Islands.Data.Index;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // The world map, the raft's journey between anchors and the islands around an anchor, played through
    // the HUD's map button, the map's buttons and the island windows.
    public class IslandsTests
    {
        /// <summary>
        /// Expression-bodied, so each use reads TestGame.Scene again rather than a container
        /// captured earlier.
        /// </summary>
        private static DiContainer Scene => TestGame.Scene;

        /// <summary>
        /// Shape of the value StartWithRadar writes under "save.started.event.quests"; only the
        /// Quests list is set.
        /// </summary>
        private class StartedQuests
        {
            public List<string> Quests;
        }

        /// <summary>
        /// Shape of the value read back from "saved.resonisland.with.time1.1"; the tests check only
        /// Used[0].
        /// </summary>
        private class SavedResources
        {
            public int[] Used;
        }

        // A player past the tutorial (Quest12 started: the map button works) who built a Radar, reloaded.
        private static GameHost StartWithRadar(string save = null)
        {
            // The flag is static, so it stays off for the restart that follows as well.
            SaveGameManager.SandboxEnabled = false;
            // Unless a folder is given, each call gets a new temporary folder, so no test starts
            // from another's progress.
            save = save ?? Directory.CreateTempSubdirectory("raft").FullName;
            var host = TestGame.Start("Game", save);
            // A short wait before services are resolved from the started scene.
            host.Wait(0.2f);
            var radar = Scene.Resolve<Constructions>().Find("Radar");
            // Create must return non-null, otherwise the test fails here rather than later on a
            // missing Radar.
            Assert.NotNull(Scene.Resolve<Builder>().Create(radar, Air.Center, new Vector3(1f, 0f, 1f), Quaternion.identity));
            var data = TestGame.Resolve<IDataService>();
            // The quest list and the Radar are both saved before the restart below, which loads
            // them.
            data.SetObject("save.started.event.quests", new StartedQuests { Quests = new List<string> { "Quest12" } });
            data.Save();
            // Returns the restarted game's host, not the first one.
            return Restart(save);
        }

        private static GameHost Restart(string save)
        {
            var host = TestGame.Start("Game", save);
            host.Wait(0.2f);
            return host;
        }

        /// <summary>
        /// Restart(SaveDir) reloads from Application.persistentDataPath, not from the temporary
        /// folder StartWithRadar made.
        /// </summary>
        private static string SaveDir => Application.persistentDataPath;

        /// <summary>
        /// Each line is a screen object's path, followed for text objects by ": " and its text,
        /// e.g. "_anchorSwimWindow(Clone)/_time: 00:02:00", which is why the checks use EndsWith or
        /// Contains.
        /// </summary>
        private static List<string> Screen(GameHost host) => host.ScreenLines().ToList();

        /// <summary>
        /// True while any MapWindowView exists in the scene.
        /// </summary>
        private static bool MapShown => Object.FindObjectOfType<MapWindowView>() != null;

        // A tap on a UI element that has no name of its own (a marker drawn over a world object).
        private static void Tap(GameHost host, GameObject target)
        {
            // Position and press position are the same point, so the event reads as a tap without
            // drag.
            var data = new PointerEventData(EventSystem.current) { position = target.transform.position, pressPosition = target.transform.position };
            // Down, up and click in that order, as a real tap sends them; ExecuteHierarchy passes
            // each one up the parent chain to the first object that handles it.
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerClickHandler);
            // One fixed step so the handlers' effects take place before the caller goes on.
            host.Wait(Time.fixedDeltaTime);
        }

        private static Position PlayerState => Scene.Resolve<PlayerPositionManager>().GetState();

        /// <summary>
        /// Island indices in the generator's order; empty until a Radar is built.
        /// </summary>
        private static List<Index> Islands => Scene.Resolve<IslandsGenerator>().IslandManagers.Select(m => m.GetModel().Index).ToList();

        private static PlayerStatus Status => Scene.Resolve<PlayerStatus>();

        // Sails by boat to an island chosen on the map and waits for the landing.
        private static void LandOn(GameHost host, string island)
        {
            // About 26 s in all: the 25 s wait covers the 20 s trip that the island window shows
            // for Island_1_1.
            host.Click("_mapButton");
            host.Wait(0.5f);
            host.Click(island);
            host.Wait(0.5f);
            host.Click("_ok");
            host.Wait(25);
        }

        [Fact]
        public void TheMapButtonOpensTheWorldMapPausedUntilHome()
        {
            var host = StartWithRadar();
            var pauses = new List<bool>();
            // Records each value Pause fires: opening the map should add true, the home button
            // false.
            Scene.Resolve<Pause>().Listen(pauses.Add);

            host.Click("_mapButton");
            host.Wait(0.5f);

            Assert.True(MapShown);
            // Exactly one pause event so far, from opening the map.
            Assert.Equal(new[] { true }, pauses);
            Assert.Contains(Screen(host), l => l.EndsWith("_mapPanel(Clone)/_homeButton"));
            // The raft's token stands on anchor 1, whose mark gives way to it; anchor 2 is beyond the open region.
            Assert.Null(GameObject.Find("Anchor1"));
            Assert.NotNull(GameObject.Find("Anchor2"));

            host.Click("_homeButton");
            host.Wait(0.5f);

            Assert.False(MapShown);
            Assert.Equal(new[] { true, false }, pauses);
            Assert.Contains(Screen(host), l => l.EndsWith("_hudControls(Clone)/_mapButton"));
        }

        [Fact]
        public void SailingToAnAnchorCostsFoodAndWaterAndStartsATimedTrip()
        {
            var host = StartWithRadar();
            // Region 2 opened directly, so Anchor2 can be chosen without going through the Radar.
            Scene.Resolve<GlobalMapManager>().SetRegionOpen(2);
            host.Click("_mapButton");
            host.Wait(0.5f);
            host.Click("Anchor2");
            host.Wait(0.5f);

            var window = Screen(host);
            Assert.Contains(window, l => l.EndsWith("_anchorSwimWindow(Clone)/_description: FAR REEF"));
            Assert.Contains(window, l => l.EndsWith("_anchorSwimWindow(Clone)/_time: 00:02:00"));
            // Read before confirming, so the checks below measure the trip's cost of 10 food and
            // 10 water.
            var hunger = Status.Hunger.Value;
            var thirst = Status.Thirst.Value;

            host.Click("_ok");
            host.Wait(0.5f);

            Assert.False(MapShown);
            Assert.Equal(hunger - 10, Status.Hunger.Value);
            Assert.Equal(thirst - 10, Status.Thirst.Value);
            Assert.Equal(Position.ToAnchor, PlayerState);
            // The islands of the anchor left behind are gone while the raft is under way.
            Assert.Empty(Islands);
            var trip = TestGame.Resolve<IDataService>().GetObject<Trip>("Trip.Data");
            // The saved trip runs from anchor 1 to anchor 2.
            Assert.Equal(new[] { 1, 2 }, new[] { trip.Start, trip.Finish });
            // The window offered 2:00, i.e. 120 s; after the half second waited, the remaining
            // time must fall between 100 and 120.
            Assert.InRange(Scene.Resolve<JourneyManager>().GetTripRemainingTime(), 100, 120);
            Assert.Contains(Screen(host), l => l.EndsWith("_anchorSwim/_time: 01:59"));

            // After the restart only the time's prefix is checked, because time has passed.
            host = Restart(SaveDir);
            Assert.Equal(Position.ToAnchor, PlayerState);
            Assert.Contains(Screen(host), l => l.Contains("_anchorSwim/_time: "));
        }

        [Fact]
        public void CoinsEndTheTripAtOnceAtTheNewAnchorWithItsIslands()
        {
            var host = StartWithRadar();
            Scene.Resolve<GlobalMapManager>().SetRegionOpen(2);
            host.Click("_mapButton");
            host.Wait(0.5f);
            host.Click("Anchor2");
            host.Wait(0.5f);
            host.Click("_ok");
            host.Wait(0.5f);
            // Coins are read after the trip starts, so the check below sees only the cost of
            // ending it.
            var dublons = TestGame.Resolve<PlayerManager>().GetPlayerJson().Dublon;

            host.Click("_accCoinButton");
            host.Wait(1);

            // Ending the trip at once costs 2 coins.
            Assert.Equal(dublons - 2, TestGame.Resolve<PlayerManager>().GetPlayerJson().Dublon);
            Assert.Equal(Position.Anchor, PlayerState);
            Assert.Equal(2, Scene.Resolve<PlayerPositionManager>().GetAnchor());
            // At anchor 2 the single island generated is Index(1, 3).
            Assert.Equal(new[] { new Index(1, 3) }, Islands);
            Assert.Equal(new[] { 1, 2 }, Scene.Resolve<JourneyManager>().GetVisitedAnchors());
            // The statistic counts one arrival at anchor 2.
            Assert.Equal(1, TestGame.Resolve<StatisticsManager>().Get("Anchor.Swim.2"));
        }
    
        // Past a region's border the built Radar's station offers that region; started, the region is in progress,
        // and its result taken opens the region on the map, whose anchor the raft may then sail to.
        [Fact]
        public void ARegionBorderOpensTheRadarWhoseRegionRecipeOpensTheRegion()
        {
            var host = StartWithRadar();
            var radar = Scene.Resolve<RadarManager>();
            var journey = Scene.Resolve<JourneyManager>();
            // Static answer set for this test and put back in finally, so later tests don't see
            // it.
            Services.Ads.AdNetwork.Answer = Services.Ads.AdAnswer.Watched;
            try
            {
                // Each tap is asserted with its name as the message, so a missing button is
                // reported by name.
                foreach (var tap in new[] { "_mapButton", "Anchor2", "Radar.2.Name", "_cook" })
                {
                    Assert.True(host.Click(tap), tap);
                    host.Wait(0.5f);
                }

                Assert.True(radar.RegionInProgress("Radar.2"));
                // While the region is in progress only region 1 is open.
                Assert.Equal(new[] { 1 }, journey.GetOpenRegions());

                // Speeding up slot 0 first, then taking its result, which opens region 2.
                host.Click("_progressDisplay/_slot0/_speedUp");
                host.Wait(0.5f);
                host.Click("_progressDisplay/_slot0/_take");
                host.Wait(0.5f);

                Assert.False(radar.RegionInProgress("Radar.2"));
                Assert.Equal(new[] { 1, 2 }, journey.GetOpenRegions());
                // The map is still shown after taking, so Anchor2 can be tapped straight away.
                Assert.True(MapShown);
                host.Click("Anchor2");
                host.Wait(0.5f);
                Assert.Contains(Screen(host), l => l.EndsWith("_anchorSwimWindow(Clone)/_description: FAR REEF"));
            }
            finally
            {
                Services.Ads.AdNetwork.Answer = Services.Ads.AdAnswer.NotAvailable;
            }
        }

        [Fact]
        public void ANewPlayerStartsAtAnchor1WithRegion1OpenAndSeesIslandsOnceARadarIsBuilt()
        {
            // No save folder given, so the game starts as a new player with no saved progress.
            SaveGameManager.SandboxEnabled = false;
            TestGame.Start("Game").Wait(0.2f);
            var journey = Scene.Resolve<JourneyManager>();

            Assert.Equal(Position.Anchor, journey.GetPlayerPosition());
            Assert.Equal(new[] { 1 }, journey.GetAvailableAnchors());
            Assert.Equal(new[] { 1 }, journey.GetOpenRegions());
            // Region 2 is the only one left to discover.
            Assert.Equal(new[] { 2 }, Scene.Resolve<GlobalMapManager>().GetAvailableToDiscoverRegions());
            Assert.Empty(Islands);

            var radar = Scene.Resolve<Constructions>().Find("Radar");
            Scene.Resolve<Builder>().Create(radar, Air.Center, new Vector3(1f, 0f, 1f), Quaternion.identity);

            // Building the Radar alone, with no restart, makes anchor 1's two islands appear.
            Assert.Equal(new[] { new Index(1, 1), new Index(1, 2) }, Islands);
        }

        [Fact]
        public void IslandsLieAroundTheAnchorTheWayTheMapShowsThemAndAreKeptInTheSave()
        {
            var host = StartWithRadar();
            var markers = new List<Marker>();
            Scene.Resolve<ListenMarker>().Listen(markers.Add);

            var positions = Scene.Resolve<IslandsGenerator>().IslandManagers.Select(m => m.Island.transform.position.ToString()).ToList();
            // Vector3.ToString with two decimals; both islands lie at x = -320, mirrored on z at
            // +240 and -240.
            Assert.Equal(new[] { "(-320.00, 0.00, 240.00)", "(-320.00, 0.00, -240.00)" }, positions);
            // Markers arrive some time after the start, so the listener is read only after 6.5 s.
            host.Wait(6.5f);
            // Markers follow the generator's order: SupportUid Tutorialisland for the first
            // island, Island_1_2 for the second.
            Assert.Equal(new[] { "Tutorialisland", "Island_1_2" }, markers.Select(m => m.SupportUid));

            Scene.Resolve<Pause>().Fire(true);
            // The reloaded game must place the islands exactly where they stood before.
            Restart(SaveDir);

            Assert.Equal(positions, Scene.Resolve<IslandsGenerator>().IslandManagers.Select(m => m.Island.transform.position.ToString()));
        }

        [Fact]
        public void AnIslandOnTheMapOffersTheBoatTripWithItsCost()
        {
            var host = StartWithRadar();
            host.Click("_mapButton");
            host.Wait(0.5f);

            host.Click("Island_1_1");
            host.Wait(0.5f);

            var window = Screen(host);
            Assert.Contains(window, l => l.EndsWith("_swimToIslandWindow(Clone)/_description: SANDBANK"));
            // Island_1_1 costs 20 s, 5 water and 5 food.
            Assert.Contains(window, l => l.EndsWith("_swimToIslandWindow(Clone)/_time: 00:00:20"));
            Assert.Contains(window, l => l.EndsWith("_swimToIslandWindow(Clone)/_water: 5"));
            Assert.Contains(window, l => l.EndsWith("_swimToIslandWindow(Clone)/_food: 5"));
        }

        [Fact]
        public void AnIslandWithAnUnmetRequirementAsksToCraftIt()
        {
            var host = StartWithRadar();
            host.Click("_mapButton");
            host.Wait(0.5f);

            host.Click("Island_1_2");
            host.Wait(0.5f);

            // Island_1_2 has a condition the player doesn't meet, so the conditions window appears
            // instead of the trip window.
            Assert.DoesNotContain(Screen(host), l => l.Contains("_swimToIslandWindow(Clone)"));
            Assert.Contains(Screen(host), l => l.Contains("_islandConditions(Clone)/"));
            host.Click("_ok");
            host.Wait(0.5f);
            // Its _ok opens the crafting window.
            Assert.Contains(Screen(host), l => l.EndsWith("_crafting(Clone)/_close"));
        }

        [Fact]
        public void TheBoatTakesThePlayerToTheIslandForFoodAndWater()
        {
            var host = StartWithRadar();
            var onIsland = new List<bool>();
            // Only the on/off flag is kept; the index is ignored.
            Scene.Resolve<PlayerOnIsland>().Listen((on, index) => onIsland.Add(on));
            var hunger = Status.Hunger.Value;
            host.Click("_mapButton");
            host.Wait(0.5f);
            host.Click("Island_1_1");
            host.Wait(0.5f);

            host.Click("_ok");
            // Three seconds in, the trip is still under way.
            host.Wait(3);

            Assert.Equal(new[] { true }, onIsland);
            // Hunger drops by the 5 food the window showed.
            Assert.Equal(hunger - 5, Status.Hunger.Value);
            Assert.Equal(Position.ToIsland, PlayerState);
            // "00:1" matches any remaining time from 10 to 19 s.
            Assert.Contains(Screen(host), l => l.Contains("_swimIslandWindow(Clone)/_time: 00:1"));

            // With the 3 s above this passes the 20 s trip.
            host.Wait(22);

            Assert.Equal(Position.Island, PlayerState);
            Assert.True(Scene.Resolve<MovementController>().IsOnIsland());
            var player = Object.FindObjectOfType<Movement>().transform.position;
            // Within 2 units of the first island's position (-320, 0, 240), 1 unit up.
            Assert.True(Vector3.Distance(player, new Vector3(-320f, 1f, 240f)) < 2f, player.ToString());
            Assert.Equal(1, Scene.Resolve<JourneyManager>().GetAvailableIsland(new Index(1, 1)).VisitCount);
            // Single: the island's model must hold exactly one enemy.
            var enemy = Scene.Resolve<IslandsGenerator>().IslandManagers.Single(m => m.GetModel().Index == new Index(1, 1)).GetModel().Enemies.Single();
            Assert.Equal("Crab", enemy.Uid); // the island's enemy (EnemiesOnIslands), on it
            // That enemy is live: a manager with its unique uid exists.
            Assert.Contains(Scene.Resolve<Survival.Ai.Enemy.EnemyFabric>().GetManagers().Values, e => e.GetUid == enemy.UniqueUid);
        }

        [Fact]
        public void AnInterruptedBoatTripGoesOnAfterARestart()
        {
            var host = StartWithRadar();
            host.Click("_mapButton");
            host.Wait(0.5f);
            host.Click("Island_1_1");
            host.Wait(0.5f);
            host.Click("_ok");
            host.Wait(3);

            host = Restart(SaveDir);
            // The trip finishes in the restarted game.
            host.Wait(25);

            Assert.Equal(Position.Island, PlayerState);

            // On an island the map button asks to return; _ok confirms, and after 3 s the player
            // is back at the anchor.
            host.Click("_mapButton");
            host.Wait(0.5f);
            host.Click("_ok");
            host.Wait(3);
            Assert.Equal(Position.Anchor, PlayerState);
        }

        [Fact]
        public void AChestOnTheIslandGivesItsLootAndIsGoneFromTheSavedIsland()
        {
            var host = StartWithRadar();
            LandOn(host, "Island_1_1");
            // Island_1_1 holds two chests, one closed and one open, sorted by name.
            Assert.Equal(new[] { "ChestClosed(Clone)", "ChestOpen(Clone)" },
                Object.FindObjectsOfType<DropContainers.DropContainerComponent>().Select(c => c.name).Where(n => n.StartsWith("Chest")).OrderBy(n => n));

            // The player turns toward the open chest so the click reaches it.
            Scene.Resolve<PlayerLookAt>().Fire(GameObject.Find("ChestOpen(Clone)").transform.position, 0.1f);
            host.Wait(0.5f);
            host.Click("ChestOpen(Clone)");
            host.Wait(0.5f);

            // Only filled cells, keyed by item uid; two cells with the same uid would make
            // ToDictionary throw.
            var loot = Scene.Resolve<DropContainers.DropContainerManager>().Current.ItemsToDrop.Cells.Where(c => c.Thing != null)
                .ToDictionary(c => c.Thing.Uid.Uid, c => c.Quantity);
            Assert.NotEmpty(loot);
            Assert.Contains(Screen(host), l => l.EndsWith("_dropContainer(Clone)/_onTakeAll"));
            // Backpack counts before taking, per looted item.
            var before = loot.Keys.ToDictionary(k => k, k => Scene.ResolveId<StackContainer>("Backpack").Count(k));

            host.Click("_onTakeAll");
            host.Wait(0.5f);

            foreach (var item in loot)
            {
                // Each item's count rose by exactly its looted quantity.
                Assert.Equal(before[item.Key] + item.Value, Scene.ResolveId<StackContainer>("Backpack").Count(item.Key));
            }

            Assert.Null(GameObject.Find("ChestOpen(Clone)"));
            var saved = TestGame.Resolve<IDataService>().GetObject<IslandsGenerator.IslandModels>("Islands");
            // The saved island keeps one container, the closed chest, after the open one was
            // emptied.
            Assert.Single(saved.Models.Single(m => m.Index == new Index(1, 1)).Containers);
        }

        // The player turns to the resource and taps the marker drawn over it.
        private static UIMarkerPanel MarkerOver(ResType type, List<Marker> markers, GameHost host)
        {
            var res = Object.FindObjectsOfType<ResOnIslandComponentMarker>().First(r => r.Type == type);
            // A resource's marker carries the resource object's instance ID as its Uid.
            var marker = markers.First(m => m.Uid == res.gameObject.GetInstanceID().ToString());
            Scene.Resolve<PlayerLookAt>().Fire(res.transform.position, 0.1f);
            host.Wait(0.5f);
            // The marker panel is found by screen position, within 1 pixel; Single fails if none
            // or several lie there.
            var point = Camera.main.WorldToScreenPoint(marker.Position);
            return Object.FindObjectsOfType<UIMarkerPanel>().Single(p => Vector2.Distance(p.transform.position, point) < 1f);
        }

        [Fact]
        public void TappingAFernMarkerWalksThereAndGathersThatchTwoHitsATake()
        {
            var host = StartWithRadar();
            var markers = new List<Marker>();
            Scene.Resolve<ListenMarker>().Listen(markers.Add);
            LandOn(host, "Island_1_1");
            var backpack = Scene.ResolveId<StackContainer>("Backpack");
            var thatch = backpack.Count("Thatch");
            var fern = Object.FindObjectsOfType<ResOnIslandComponentMarker>().First(r => r.Type == ResType.Fern1).transform;
            var player = Object.FindObjectOfType<Movement>().transform;
            var away = Vector3.Distance(player.position, fern.position);

            Tap(host, MarkerOver(ResType.Fern1, markers, host).gameObject);
            // The first tap gives no thatch yet.
            host.Wait(3);
            Assert.Equal(thatch, backpack.Count("Thatch"));
            Tap(host, MarkerOver(ResType.Fern1, markers, host).gameObject);
            host.Wait(3);

            // The second tap yields one or two thatch.
            Assert.InRange(backpack.Count("Thatch"), thatch + 1, thatch + 2);
            // Gathering walked the player closer to the fern.
            Assert.True(Vector3.Distance(player.position, fern.position) < away);
            var saved = TestGame.Resolve<IDataService>().GetObject<SavedResources>("saved.resonisland.with.time1.1");
            // The first resource slot is saved as used once.
            Assert.Equal(1, saved.Used[0]);
        }

        [Fact]
        public void WhatWasGatheredOnAnIslandStaysGatheredAfterARestart()
        {
            var host = StartWithRadar();
            var markers = new List<Marker>();
            Scene.Resolve<ListenMarker>().Listen(markers.Add);
            LandOn(host, "Island_1_1");
            for (var hit = 0; hit < 2; hit++)
            {
                Tap(host, MarkerOver(ResType.Fern1, markers, host).gameObject);
                host.Wait(3);
            }

            // Back to the raft before restarting, then landing again to read the saved use.
            host.Click("_mapButton");
            host.Wait(0.5f);
            host.Click("_ok");
            host.Wait(2);
            host = Restart(SaveDir);
            LandOn(host, "Island_1_1");

            Assert.Equal(1, TestGame.Resolve<IDataService>().GetObject<SavedResources>("saved.resonisland.with.time1.1").Used[0]);
        }

        [Fact]
        public void ATreeWantsAnAxe()
        {
            var host = StartWithRadar();
            var markers = new List<Marker>();
            Scene.Resolve<ListenMarker>().Listen(markers.Add);
            LandOn(host, "Island_1_1");
            var messages = new List<string>();
            Scene.Resolve<EventMessage>().Listen((m, t) => messages.Add(m));
            var marker = MarkerOver(ResType.Tree, markers, host);
            var player = Object.FindObjectOfType<Movement>().transform.position;

            Tap(host, marker.gameObject);
            host.Wait(2);

            // Without an axe, tapping the tree gives a single "Axe" message.
            Assert.Equal(new[] { "Axe" }, messages);
            // The player doesn't walk to the tree.
            Assert.Equal(player, Object.FindObjectOfType<Movement>().transform.position);
        }

        [Fact]
        public void WithTheAxeInHandATreeGivesPlanksEveryThreeHits()
        {
            var host = StartWithRadar();
            // Belt cell 0 is emptied and given an axe before landing.
            var hand = Scene.ResolveId<Containers.IStorage>("belt").Cells[0];
            hand.Reset();
            hand.Put(Scene.Resolve<Things.Models.Items>().Get("Axe"), 1);
            var markers = new List<Marker>();
            Scene.Resolve<ListenMarker>().Listen(markers.Add);
            LandOn(host, "Island_1_1");
            var backpack = Scene.ResolveId<StackContainer>("Backpack");
            var planks = backpack.Count("Plank");

            for (var hit = 0; hit < 3; hit++)
            {
                Tap(host, MarkerOver(ResType.Tree, markers, host).gameObject);
                host.Wait(3);
            }

            // Three hits give one or two planks.
            Assert.InRange(backpack.Count("Plank"), planks + 1, planks + 2);
        }

        [Fact]
        public void TheHomeButtonOnAnIslandTakesThePlayerBackToTheRaft()
        {
            var host = StartWithRadar();
            LandOn(host, "Island_1_1");
            var onIsland = new List<bool>();
            // Listening only after landing, so only the leaving is recorded.
            Scene.Resolve<PlayerOnIsland>().Listen((on, index) => onIsland.Add(on));
            var island = Scene.Resolve<IslandsGenerator>().IslandManagers.Single(m => m.GetModel().Index == new Index(1, 1));

            host.Click("_mapButton");
            host.Wait(0.5f);
            Assert.Contains(Screen(host), l => l.EndsWith("_backToRaftPopup(Clone)/_ok"));
            host.Click("_ok");
            host.Wait(2);

            Assert.Equal(Position.Anchor, PlayerState);
            Assert.Equal(new[] { false }, onIsland);
            var player = Object.FindObjectOfType<Movement>().transform.position;
            // Within 5 units of the raft's centre horizontally and above 0, i.e. on its floor.
            Assert.True(new Vector2(player.x, player.z).magnitude < 5f && player.y > 0f, player.ToString()); // on its floor
            Assert.NotNull(GameObject.Find("Construction")); // the raft is shown again
            var again = Scene.Resolve<IslandsGenerator>().IslandManagers.Single(m => m.GetModel().Index == new Index(1, 1));
            // Back at the anchor the island is generated anew as a different manager.
            Assert.NotSame(island, again);
        }
    }
}
