/*
 * Starts the Game scene through the test host and checks what a session does on its own. This
 * covers HUD setup, the world clock, the starting raft and inventories, periodic saving, reloading
 * from a save folder, the status bar and the item signals. Storages are resolved from the scene
 * container by id and flattened into text by Cells, so each expected inventory is one plain
 * string. Save folders come from the temporary directory whenever a test must reload its own save.
 */
using System.IO;
using System.Linq;
using Construct.Model;
using Containers;
using Observer;
using Play;
using Save;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class GameSceneTests
    {
        private static GameHost Start(string saveDir = null)
        {
            // SandboxEnabled is a static flag that outlives a single test, so it is turned off
            // here before each start.
            SaveGameManager.SandboxEnabled = false;
            var host = TestGame.Start("Game", saveDir);
            host.Wait(0.2f);
            return host;
        }

        private static DiContainer Scene => TestGame.Scene;

        /// <summary>
        /// Lists the first count cells of a storage as "Uid quantity", or "-" for an empty cell,
        /// joined by commas. For example, a belt holding only the hook gives "Hook 1, -".
        /// </summary>
        private static string Cells(string storage, int count)
        {
            return string.Join(", ", Scene.ResolveId<IStorage>(storage).Cells.Take(count)
                .Select(c => c.Thing == null ? "-" : c.Thing.Uid.Uid + " " + c.Quantity));
        }

        [Fact]
        public void EnteringTheGameLoadsThePlayerAndOpensTheHud()
        {
            SaveGameManager.SandboxEnabled = false;
            var host = TestGame.Start("Game");
            var initialized = false;
            // The listener is added before any wait, so it is already in place when the interface
            // finishes initializing during the first frames.
            Scene.Resolve<OnInterfaceInitialized>().Listen(() => initialized = true);
            host.Wait(0.2f);

            Assert.True(initialized);
            var screen = host.ScreenLines().ToList();
            foreach (var status in new[] { "Health", "Hunger", "Thirst" })
            {
                Assert.Contains(screen, l => l.EndsWith("_hudPanel(Clone)/_statusHealthBar(Clone)/" + status + "/_image"));
            }

            // The belt shows five cells, and one of them, the hook's, is expected to show an
            // amount of 1.
            Assert.Equal(5, screen.Count(l => l.EndsWith("_hudPanel(Clone)/_hudBelt(Clone)/_belt/_prefab(Clone)")));
            Assert.Contains(screen, l => l.EndsWith("_hudBelt(Clone)/_belt/_prefab(Clone)/_amount: 1"));
        }

        [Fact]
        public void TheStepLoopMovesWorldTimeUntilTheGameIsPaused()
        {
            var host = Start();
            var time = Scene.Resolve<ObserverManager>().GetObserver<float>("TotalPlayerTime");

            var before = time.Value;
            host.Wait(1);
            Assert.True(time.Value > before);

            // Pausing through the settings signal must hold TotalPlayerTime still for a whole
            // second of waiting.
            Scene.Resolve<Acme.Gui.Signals.PauseSettings>().Fire(true);
            before = time.Value;
            host.Wait(1);
            Assert.Equal(before, time.Value);
        }

        [Fact]
        public void ANewPlayerGetsTheStartingRaftItemsAndClothesAndIsSavedEvery15Seconds()
        {
            var host = Start();

            var built = Object.FindObjectsOfType<ConstructionInstance>().Select(c => c.Element).ToList();
            // The starting raft is nine thatch foundations plus the lottery box.
            Assert.Equal(9, built.Count(e => e == "ThatchFoundation"));
            Assert.Contains("LotteryBox", built);
            Assert.Equal("Hook 1, -", Cells("belt", 2));
            Assert.Equal("Plank 4, Rope 2, Thatch 4, QuestCanned 2, QuestBottle 2, -", Cells("backpack", 6));
            Assert.Equal("-, ThatchShirt 1, ThatchPants 1", Cells("equipment", 3));

            var players = TestGame.Resolve<PlayerManager>();
            Assert.Equal(20, players.LoadData().Dublon);
            // The dublon change is made only in memory. It must not reach the save after 10
            // seconds but must after 16, which brackets a save period of 15 seconds.
            players.GetPlayerJson().Dublon = 33;
            host.Wait(10);
            Assert.Equal(20, players.LoadData().Dublon);
            host.Wait(6);
            Assert.Equal(33, players.LoadData().Dublon);
        }

        [Fact]
        public void ASecondStartRestoresTheRaftAndTheInventories()
        {
            var save = Directory.CreateTempSubdirectory("raft").FullName;
            var host = Start(save);
            Scene.Resolve<AddItem>().Fire("Scrap", 3);
            // Sixteen seconds let one periodic save pass, so the added scrap is written before the
            // restart.
            host.Wait(16);

            Start(save);

            var built = Object.FindObjectsOfType<ConstructionInstance>().Select(c => c.Element).ToList();
            // Ten constructions in all: the nine foundations and the lottery box.
            Assert.Equal(10, built.Count);
            Assert.Equal(9, built.Count(e => e == "ThatchFoundation"));
            Assert.Equal("Hook 1, -", Cells("belt", 2));
            Assert.Equal("Plank 4, Rope 2, Thatch 4, QuestCanned 2, QuestBottle 2, Scrap 3, -", Cells("backpack", 7));
            Assert.Equal("-, ThatchShirt 1, ThatchPants 1", Cells("equipment", 3));
        }

        [Fact]
        public void TheStatusBarShowsTheVitalsDublonsAndLevel()
        {
            var host = Start();
            var status = Scene.Resolve<PlayerStatus>();
            status.Hunger.SetValue(45);
            status.Thirst.SetValue(40);
            host.Wait(0.5f);

            var screen = host.ScreenLines().ToList();
            Assert.Contains(screen, l => l.EndsWith("_statusHealthBar(Clone)/Hunger/_currentAmount: 45"));
            Assert.Contains(screen, l => l.EndsWith("_statusHealthBar(Clone)/Thirst/_currentAmount: 40"));
            // Hunger and Thirst show their current amounts, but no current-amount line is expected
            // for Health.
            Assert.DoesNotContain(screen, l => l.Contains("_statusHealthBar(Clone)/Health/_currentAmount"));
            Assert.Contains(screen, l => l.EndsWith("_statusHealthBar(Clone)/_dublons: 20"));
            Assert.Contains(screen, l => l.EndsWith("_statusHealthBar(Clone)/_level: 1"));
        }

        [Fact]
        public void AddedItemsStackIntoTheBackpackAndRemovedOnesLeaveIt()
        {
            var host = Start();
            var messages = 0;
            Scene.Resolve<AddItemMessage>().Listen((thing, amount) => messages++);

            Scene.Resolve<AddItem>().Fire("Plank", 3);
            Scene.Resolve<AddItem>().Fire("Scrap", 2);
            Scene.Resolve<RemoveItem>().Fire("Rope", 2);
            Scene.Resolve<AddItem>().Fire("Dublon", 5);
            host.Wait(0.5f);

            // Plank 3 stacks onto the 4 already held, giving 7. Scrap 2 takes the first empty
            // cell, index 5. Removing Rope 2 empties cell 1.
            Assert.Equal("Plank 7, -, Thatch 4, QuestCanned 2, QuestBottle 2, Scrap 2, -", Cells("backpack", 7));
            // There are three messages, one for each AddItem fire. The 5 dublons go to the wallet
            // rather than a backpack cell, so 20 becomes 25 on the status bar.
            Assert.Equal(3, messages);
            Assert.Contains(host.ScreenLines(), l => l.EndsWith("_statusHealthBar(Clone)/_dublons: 25"));
        }
    }
}
