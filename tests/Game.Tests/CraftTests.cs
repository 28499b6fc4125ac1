/*
 * Drives crafting, stations and building through a running game by clicking named UI elements,
 * then checks inventories, built pieces, statistics, dublons and saved data. Each test begins with
 * a new game from Start or TestGame.Start. It adds or removes items through the AddItem and
 * RemoveItem signals, then plays through Type, Build, DropOnStation or LookDown, which click, drag
 * and wait. The checks read state back through small helpers: Cells and Count over the backpack
 * and belt storages, Built over the scene's construction objects, Statistic over the local
 * statistics, and Shows over the lines of the screen dump.
 */
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Signals;
using Construct.Model;
using Containers;
using ItemsPurchase;
using Play;
using Save;
using Statistics;
using Survival.Controllers;
using Survival.Signals;
using Survival.Windows;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // Crafting, stations and building on the raft, typed as a player would, from the Game scene's start.
    public class CraftTests
    {
        /// <summary>
        /// An expression-bodied property is read anew on each use, so after a new Start the helpers
        /// resolve from the new game's container.
        /// </summary>
        private static DiContainer Scene => TestGame.Scene;

        /// <summary>
        /// Most tests start here; the game set up by an earlier test does not carry into the next
        /// one.
        /// </summary>
        private static GameHost Start() => TestGame.StartGame(1f);

        /// <summary>
        /// Clicks each name in order and waits a second after each, so the panel a click opens is
        /// on screen before the next click. If a name cannot be clicked, the test fails with that
        /// name in the message.
        /// </summary>
        private static void Type(GameHost host, params string[] clicks)
        {
            foreach (var name in clicks)
            {
                // Click returns false when no element of that name can be tapped.
                Assert.True(host.Click(name), "nothing to click: " + name);
                host.Wait(1f);
            }
        }

        /// <summary>
        /// Renders the first count cells of the storage registered under that id as "uid quantity",
        /// or "-" for an empty cell, joined by ", ". For example, a belt holding a hook and then a
        /// rod gives "Hook 1, FishingRod 1".
        /// </summary>
        private static string Cells(string storage, int count)
        {
            return string.Join(", ", Scene.ResolveId<IStorage>(storage).Cells.Take(count)
                .Select(c => c.Thing == null ? "-" : c.Thing.Uid.Uid + " " + c.Quantity));
        }

        /// <summary>
        /// Sums the quantity of that uid over the backpack and belt cells together, giving 0 when
        /// the item is in neither.
        /// </summary>
        private static int Count(string uid) => Scene.ResolveId<IStorage>("backpack").Cells.Concat(Scene.ResolveId<IStorage>("belt").Cells)
            .Where(c => c.Thing != null && c.Thing.Uid.Uid == uid).Sum(c => c.Quantity);

        /// <summary>
        /// Counts the construction objects in the scene whose Element is that uid, so it drops back
        /// to 0 once a piece is destroyed.
        /// </summary>
        private static int Built(string uid) => Object.FindObjectsOfType<ConstructionInstance>().Count(c => c.Element == uid);

        /// <summary>
        /// The null-conditional and ?? make a key that has no local entry yet read as 0 rather than
        /// throw.
        /// </summary>
        private static double Statistic(string key) => TestGame.Resolve<StatisticsManager>().GetLocalEntry(key)?.Total ?? 0;

        /// <summary>
        /// Screen lines read as "path: value", so an end such as "_study/_timer: 01:00" matches the
        /// element and its text together.
        /// </summary>
        private static bool Shows(GameHost host, string end) => host.ScreenLines().Any(l => l.EndsWith(end));

        // Crafts a building from the main craft window and places it where the player is turned to.
        private static void Build(GameHost host, string recipe)
        {
            // Opens the craft window, picks the recipe by its name label and crafts it, which puts
            // the building in hand.
            Type(host, "_craftingButton", recipe + ".Name", "_buttonCraftEnabled");
            host.Wait(1f);
            // The action button places the held building where the player faces.
            Type(host, "ActionButton");
        }

        [Fact]
        public void AnItemRecipeIsStudiedThenCraftedFromTheBackpackIntoTheBelt()
        {
            var host = Start();
            // The one Plastic is used up by the craft; the Plastic count reads 0 afterward.
            Scene.Resolve<AddItem>().Fire("Plastic", 1);
            // The rod's recipe is not yet studied, so its panel offers a one-minute study instead
            // of the craft button.
            Type(host, "_craftingButton", "_tabBoat", "FishingRod.Name");
            Assert.True(Shows(host, "_showRecipePanel/_study/_timer: 01:00"));

            Type(host, "_study");
            Assert.True(Shows(host, "_studyInProgress/_speedUpForGoldCost: 1"));
            // While the study runs, no craft button is on screen.
            Assert.DoesNotContain(host.ScreenLines(), l => l.Contains("_buttonCraftEnabled"));

            // Paying gold ends the study at once, and the craft button then appears and is tapped.
            Type(host, "_speedUpForGold", "_buttonCraftEnabled");

            // The new rod sits in the belt's second cell, after the Hook in the first.
            Assert.Equal("Hook 1, FishingRod 1", Cells("belt", 2));
            Assert.Equal(new[] { 2, 0, 0 }, new[] { Count("Plank"), Count("Rope"), Count("Plastic") });
            // The 1-dublon speed-up shown earlier is the only dublon spend in this test, leaving
            // 19.
            Assert.Equal(19, TestGame.Resolve<PlayerManager>().GetPlayerJson().Dublon);
            // Crafted items are counted under "craft.item." plus the item's uid.
            Assert.Equal(1, Statistic("craft.item.FishingRod"));
        }

        [Fact]
        public void ARecipeAboveThePlayersLevelIsUnlockedForDublons()
        {
            var host = Start();
            Type(host, "_craftingButton", "Collector.Name");
            // The recipe's level is above the player's, so an unlock for 10 dublons is offered in
            // place of crafting.
            Assert.True(Shows(host, "_notEnoughLevel/_cost: 10"));

            Type(host, "_unlockButton");

            var player = TestGame.Resolve<PlayerManager>().GetPlayerJson();
            // The unlock spends the 10 dublons, adds the uid to the player's RecipeUids, and
            // brings up the craft button.
            Assert.Equal(10, player.Dublon);
            Assert.Contains("Collector", player.RecipeUids);
            Assert.True(Shows(host, "_showRecipePanel/_craft/_buttonCraftEnabled"));
        }

        [Fact]
        public void ACraftedFoundationIsPlacedBesideTheRaftAndSaved()
        {
            var host = Start();
            Build(host, "WoodenFoundation");

            Assert.Equal(1, Built("WoodenFoundation"));
            // These are the plank and rope counts left once the foundation's ingredients are
            // taken.
            Assert.Equal(new[] { 2, 1 }, new[] { Count("Plank"), Count("Rope") });
            Assert.Equal(1, Statistic("build.item.WoodenFoundation"));
            // The Builder save object already lists the new section straight after placing, with
            // no extra wait.
            var saved = TestGame.Resolve<IDataService>().GetObject<BuilderJson>("Builder").Sections;
            Assert.Equal(11, saved.Count);
            Assert.Contains(saved, s => s.Element == "WoodenFoundation");

            // The planks and rope were enough for two: the second waits in hand, but not on the taken spot.
            Assert.True(Scene.Resolve<Survival.Activities.Build>().IsUse());
            host.Wait(1f);
            // The player is still turned to the spot the first foundation took, so this tap must
            // not place a second one.
            Type(host, "ActionButton");
            Assert.Equal(1, Built("WoodenFoundation"));
            Assert.False(Scene.Resolve<Survival.Activities.Build>().IsUse());
            // After the refused tap, build mode is off and the foundation's recipe panel is back
            // on screen.
            Assert.True(Shows(host, "_showRecipePanel/_header: WoodenFoundation.Name"));
        }

        [Fact]
        public void ATappedStationOpensItsPanelButNotWhileReplacing()
        {
            var host = Start();
            Build(host, "Bonfire");
            Assert.Equal(1, Built("Bonfire"));

            // In replace mode a tap on the bonfire selects it for moving, so its station panel
            // must stay closed.
            Type(host, "_replaceButton", "Bonfire");
            Assert.False(Shows(host, "_stationBonfire(Clone)/_headerLabel: STATION.STATIONBONFIRE.BONFIRE"));

            // With replace mode cancelled, the same tap opens the station inside the backpack's
            // secondary area and makes the bonfire the current station.
            Type(host, "_panel(Clone)/_cancel", "Bonfire");
            Assert.True(Shows(host, "_backpack(Clone)/_secondary/_stationBonfire(Clone)/_headerLabel: STATION.STATIONBONFIRE.BONFIRE"));
            Assert.Equal("Bonfire", Scene.Resolve<StationManager>().Current.Name);
        }

        // Taps the inventory cell at that index of the open backpack panel, then lets the drag end on the station's input cell.
        private static void DropOnStation(GameHost host, int cell)
        {
            // The index counts through the _inventory cells in the order FindObjectsOfType returns
            // them.
            var cells = Object.FindObjectsOfType<Survival.Widgets.UI.Cells_Controllers.UIDragItemCell>()
                .Where(c => c.transform.parent.name == "_inventory").ToList();
            var data = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
            // A pointer-down through the EventSystem starts the drag the same way a touch would.
            UnityEngine.EventSystems.ExecuteEvents.Execute(cells[cell].gameObject, data, UnityEngine.EventSystems.ExecuteEvents.pointerDownHandler);
            Object.FindObjectsOfType<Survival.Widgets.UI.Cells_Controllers.UIDragItemCell>()
                .First(c => c.transform.parent.name == "_gridInput").EndDrag();
            host.Wait(0.5f);
        }

        [Fact]
        public void TheBonfireCooksOnlyWhatItCanInAFreeSlotAndGivesTheDish()
        {
            // The added fish give the station something to take; the later drop from cell 5 shows
            // that is where they sit.
            var host = Start();
            Scene.Resolve<AddItem>().Fire("Fish", 2);
            Build(host, "Bonfire");
            Type(host, "Bonfire");
            var input = Scene.Resolve<StationManager>().Current.StorageInput.Cells[0];

            DropOnStation(host, 0);
            // Cell 0 holds no fish, so dropping it leaves the bonfire's input empty.
            Assert.Null(input.Thing);
            DropOnStation(host, 5);
            Assert.Equal("Fish", input.Thing.Uid.Uid);

            // Cooking takes one fish and one process slot, leaving 1 in the input and processes at
            // 4 of 5.
            Type(host, "_cook");
            Assert.Equal(1, input.Quantity);
            Assert.True(Shows(host, "_progressDisplay/_slot0/_speedUpCost: 1"));
            Assert.True(Shows(host, "_statusHealthBar(Clone)/_processesText: 4/5"));

            // A 1-dublon speed-up finishes the dish at once, and _take moves it into the
            // inventory.
            Type(host, "_progressDisplay/_slot0/_speedUp", "_progressDisplay/_slot0/_take");

            Assert.Equal(1, Count("FishFried"));
            Assert.Equal(19, TestGame.Resolve<PlayerManager>().GetPlayerJson().Dublon);
            Assert.Equal(1, Statistic("craft.item.FishFried"));
            // Taking the dish frees its process slot, so processes read 5 of 5 again.
            Assert.True(Shows(host, "_statusHealthBar(Clone)/_processesText: 5/5"));
        }

        [Fact]
        public void ARainCatcherFillsABottleForTheTimeGoneByAndGivesIt()
        {
            var host = Start();
            Scene.Resolve<AddItem>().Fire("Plastic", 2);
            Build(host, "RainCatcher");
            Type(host, "RainCatcher");
            var station = Scene.Resolve<StationManager>().Current;
            // A freshly built catcher has nothing in its output cell yet.
            Assert.Null(station.StorageOutput.Cells[0].Thing);

            // Two minutes and ten seconds of rain fill one bottle (a batch at a time); the rest is not kept.
            station.Data.First(x => x.Key == "Timestamp").Value -= 130;
            // The wait lets the station work out how much rain fell since its moved-back
            // timestamp.
            host.Wait(1.5f);
            Assert.Equal(1, station.StorageOutput.Cells[0].Quantity);
            Assert.Equal(0, station.Data.First(x => x.Key == "Progress").Value);

            // The _advertise button on the station panel moves the bottle into the inventory and
            // empties the output cell.
            Type(host, "_fabric(Clone)/_advertise");
            Assert.Equal(1, Count("WaterBottle"));
            Assert.Null(station.StorageOutput.Cells[0].Thing);
        }

        [Fact]
        public void AWorkbenchCooksItsRecipesAndLevelsUpAfterEnoughDishes()
        {
            var host = Start();
            // Ad requests in this test answer as watched; the finally block sets NotAvailable back
            // even when an assertion fails.
            Services.Ads.AdNetwork.Answer = Services.Ads.AdAnswer.Watched;
            try
            {
                Build(host, "Workbench");
                // These are the materials this test adds before the Hook is cooked and the bench
                // is upgraded.
                Scene.Resolve<AddItem>().Fire("Plank", 4);
                Scene.Resolve<AddItem>().Fire("Rope", 1);
                Scene.Resolve<AddItem>().Fire("Scrap", 1);
                Type(host, "Workbench", "Hook.Name");
                // At the workbench's first level the Hook recipe takes 30 seconds.
                Assert.True(Shows(host, "_stationUpgradable(Clone)/_duration: 00:30"));

                // One hook is cooked, sped up and taken, then a second cook starts. After that the
                // upgrade button is enabled.
                Type(host, "_cook", "_progressDisplay/_slot0/_speedUp", "_progressDisplay/_slot0/_take", "_cook");
                Assert.Equal(2, Count("Hook"));
                Assert.True(Shows(host, "_uiUpgradableDisplay/_upgradeEnabled"));

                Type(host, "_upgradeEnabled", "_upgrade");
                var station = Scene.Resolve<StationManager>().FindStation("Workbench");
                Assert.Equal(1, station.Data.First(x => x.Key == "Level").Value);
                // The upgrade takes all of the added planks and scrap and raises the saved Level
                // from 0 to 1.
                Assert.Equal(new[] { 0, 0 }, new[] { Count("Plank"), Count("Scrap") });
                Type(host, "FishingRod.Name");
                // At level 1 the FishingRod recipe on this bench shows 24 seconds.
                Assert.True(Shows(host, "_stationUpgradable(Clone)/_duration: 00:24"));
            }
            finally
            {
                Services.Ads.AdNetwork.Answer = Services.Ads.AdAnswer.NotAvailable;
            }
        }

        [Fact]
        public void AFoodStorageRaisesMaximumHungerAndItsUpgradeRaisesItMore()
        {
            var host = Start();
            var hunger = Scene.Resolve<Survival.Models.PlayerStatus>().Hunger;
            // Maximum hunger starts at 100, and each food storage step adds 20: 100, then 120,
            // then 140.
            Assert.Equal(100, hunger.Maximum);

            Build(host, "FoodStorage");
            Assert.Equal(120, hunger.Maximum);

            // The plank is the last ingredient the upgrade needs; both Plank and Rope read 0 after
            // it.
            Scene.Resolve<AddItem>().Fire("Plank", 1);
            Type(host, "FoodStorage");
            Assert.True(Shows(host, "_statusStorage(Clone)/_statusValue: 100/120"));
            Type(host, "_statusStorage(Clone)/_upgradePanel/_upgrade");

            Assert.Equal(140, hunger.Maximum);
            Assert.True(Shows(host, "_statusStorage(Clone)/_statusValue: 100/140"));
            Assert.Equal(new[] { 0, 0 }, new[] { Count("Plank"), Count("Rope") });

            // Its last level: the max-level label, and no upgrade button or cost slots to tap.
            Assert.True(Shows(host, "_statusStorage(Clone)/_maxLevel"));
            Assert.DoesNotContain(host.ScreenLines(), l => l.Contains("_statusStorage(Clone)/_upgradePanel"));
            // Click returns false here, because no upgrade button is on screen at the last level.
            Assert.False(host.Click("_statusStorage(Clone)/_upgradePanel/_upgrade"));
        }

        [Fact]
        public void AWaterStorageFromTheRaftTabRaisesMaximumThirst()
        {
            var host = Start();
            var thirst = Scene.Resolve<Survival.Models.PlayerStatus>().Thirst;
            Scene.Resolve<AddItem>().Fire("Plastic", 2);

            Build(host, "WaterStorage");

            // Like food storage for hunger, the water storage raises maximum thirst from 100 to
            // 120.
            Assert.Equal(120, thirst.Maximum);
            // The build spends both added Plastic and leaves one rope.
            Assert.Equal(new[] { 0, 1 }, new[] { Count("Plastic"), Count("Rope") });
            Type(host, "WaterStorage");
            Assert.True(Shows(host, "_statusStorage(Clone)/_statusValue: 100/120"));
        }

        [Fact]
        public void AProcessSlotIsBoughtForDublonsAndAFullStationSendsItsInputBack()
        {
            var host = Start();
            // The processes button leads through the "need more" prompt to buying one more slot
            // for a day.
            Type(host, "_processesButton", "_needMoreProcesses(Clone)/_ok", "_day/_buy");

            var processes = Scene.Resolve<ProcessesManager>();
            // The bought slot raises the maximum from the starting 5 to 6 for 10 dublons, and the
            // new maximum is saved under "data.processes".
            Assert.Equal(6, processes.GetMax());
            Assert.Equal(10, TestGame.Resolve<PlayerManager>().GetPlayerJson().Dublon);
            Assert.True(Shows(host, "_statusHealthBar(Clone)/_processesText: 6/6"));
            Assert.Equal(6, TestGame.Resolve<IDataService>().GetObject<ProcessesManager.Data>("data.processes").Max);

            // Six 600-second processes fill every slot, so no station can start cooking.
            for (var i = 0; i < 6; i++)
            {
                processes.StartProcess(600);
            }

            Scene.Resolve<AddItem>().Fire("Fish", 1);
            Scene.Resolve<AddItem>().Fire("Scrap", 2);
            Build(host, "Grill");
            Type(host, "Grill", "FishFried.Name");
            // With no free slot the grill refuses the fish: its input stays empty, the fish goes
            // back to the inventory, and the prompt shows 0 of 6 free.
            DropOnStation(host, 5);
            Assert.Null(Scene.Resolve<StationManager>().Current.StorageInput.Cells[0].Thing);
            Assert.Equal(1, Count("Fish"));
            Assert.True(Shows(host, "_needMoreProcesses2(Clone)/_counts: 0/6"));
            Assert.True(Shows(host, "_needMoreProcesses2(Clone)/_icons/_prefab(Clone)/_printTime: 1 BuyProcessWindow.Day1"));
        }

        [Fact]
        public void AProcessesSaveThatReadsAsNothingStartsOverWithTheStartingSlots()
        {
            // A save file in a new temporary directory holds a null "data.processes" value, which
            // the game must treat as no save at all.
            var dir = System.IO.Directory.CreateTempSubdirectory("raft").FullName;
            System.IO.File.WriteAllText(System.IO.Path.Combine(dir, Acme.Cloud.DataService.FileDataService.FileName), "{ \"data.processes\": null }");
            SaveGameManager.SandboxEnabled = false;
            // The game starts from that directory with the sandbox flag already off.
            var host = TestGame.Start("Game", dir);
            host.Wait(1f);

            // The maximum falls back to the starting 5 slots, and that value is written back to
            // the save.
            Assert.Equal(5, Scene.Resolve<ProcessesManager>().GetMax());
            Assert.Equal(5, TestGame.Resolve<IDataService>().GetObject<ProcessesManager.Data>("data.processes").Max);
        }

        // Tilts the view down with the look touchpad.
        private static void LookDown(GameHost host, int steps)
        {
            for (var i = 0; i < steps; i++)
            {
                // Each drag moves the look pad 30 down over 0.02 s; repeated steps tilt the view
                // further.
                host.Drag("_joystickLook", 0, -30, 0.02f);
            }

            host.Wait(0.5f);
        }

        [Fact]
        public void TheLotteryBoxInTheCrosshairIsChosenTurnedMovedThenRemoved()
        {
            var host = Start();
            Type(host, "_replaceButton");
            // A 300 drag to the left turns the player before looking down at the lottery box.
            host.Drag("_joystickLook", -300, 0, 0.02f);
            LookDown(host, 12);
            // Screen writes the in-sight line, which names the object in the crosshair, to
            // TestGame.Output.
            host.Screen();
            Assert.Contains("in sight: LotteryBox(Clone) at 2 m (in the crosshair)", TestGame.Output.ToString());

            // The box is picked up for replacing and turned once; the remove button then appears
            // on the panel.
            Type(host, "_getForReplace", "_rotate");
            Assert.True(Shows(host, "_panel(Clone)/_remove"));
            host.Drag("_joystickLook", 300, 0, 0.02f);
            LookDown(host, 10);
            Type(host, "_replace");
            var box = Object.FindObjectsOfType<ConstructionInstance>().Single(c => c.Element == "LotteryBox");
            // After one turn the box is placed at (1, 0, 2) with its section angle at 90.
            Assert.Equal(new UnityEngine.Vector3(1, 0, 2), box.transform.position);
            Assert.Equal(90, box.Section.Angle);

            // Removal asks for a yes before the box leaves the scene and its station is
            // unregistered.
            Type(host, "_replaceButton", "_getForReplace", "_remove", "_yesButton");
            Assert.Equal(0, Built("LotteryBox"));
            Assert.Null(Scene.Resolve<StationManager>().FindStation("LotteryBox"));
            // The saved Builder sections drop the box only after this wait, not straight after
            // removal.
            host.Wait(16f);
            Assert.DoesNotContain(TestGame.Resolve<IDataService>().GetObject<BuilderJson>("Builder").Sections, x => x.Element == "LotteryBox");
        }

        [Fact]
        public void AnAxeTakesAFoundationDownInThreeHitsAndGivesBackHalfItsRecipe()
        {
            var host = Start();
            // With one rope fewer, building a foundation uses the last rope, so Rope reads 0
            // afterward.
            Scene.Resolve<RemoveItem>().Fire("Rope", 1);
            Build(host, "WoodenFoundation");
            Assert.Equal(new[] { 2, 0 }, new[] { Count("Plank"), Count("Rope") });
            var hand = Scene.ResolveId<IStorage>("belt").Cells[0];
            // Belt cell 0 is the hand: it is emptied and then given an axe.
            hand.Reset();
            hand.Put(Scene.Resolve<Things.Models.Items>().Get("Axe"), 1);

            // Two hits leave the foundation standing; the third takes it down.
            Type(host, "ActionButton", "ActionButton");
            Assert.Equal(1, Built("WoodenFoundation"));
            Type(host, "ActionButton");

            Assert.Equal(0, Built("WoodenFoundation"));
            // Half the recipe comes back: the planks go from 2 to 3 and the rope from 0 to 1.
            Assert.Equal(new[] { 3, 1 }, new[] { Count("Plank"), Count("Rope") });
        }

        [Fact]
        public void AFoundationInTheCrosshairIsUpgradedForItsNextLevelsIngredients()
        {
            var host = Start();
            // Twenty-two steps down put a foundation in the crosshair.
            LookDown(host, 22);

            Type(host, "_replaceButton", "_getForReplace", "_upgrade");
            // The count reads as owned over needed, 4 against 2, with the needed part in size and
            // colour tags. After the upgrade 2 planks remain.
            Assert.True(Shows(host, "_constructionUpgradePopup(Clone)/_ingredient0/_count: 4<size=18><color=#bdbdbd>/2</color></size>"));
            Type(host, "_constructionUpgradePopup(Clone)/_upgrade");

            // The upgraded piece is the only one at level 2, and it takes the reinforced prefab's
            // name.
            var upgraded = Object.FindObjectsOfType<ConstructionInstance>().Where(c => c.Level == 2).ToList();
            Assert.Single(upgraded);
            Assert.Equal("ThatchFoundationReinforced(Clone)", upgraded[0].name);
            Assert.Equal(new[] { 2, 1 }, new[] { Count("Plank"), Count("Rope") });
        }

        [Fact]
        public void MissingIngredientsArePricedAndUnsellableOnesRefused()
        {
            var host = Start();
            var items = Scene.Resolve<Things.Models.Items>();
            // enough counts calls to OnEnough, which runs only when every ingredient is on hand.
            var enough = 0;
            var data = new ItemsPurchaseManager.IngredientData
            {
                Ingredients = new[] { Ingredient(items, "Plank", 4), Ingredient(items, "Plastic", 2), Ingredient(items, "Scrap", 1) },
                OnEnough = () => enough++,
                Placement = "test"
            };
            // Plank 4, Plastic 2 and Scrap 1 are not all on hand, so OnEnough stays uncalled and a
            // popup prices what is missing at 4.
            Scene.Resolve<ItemsPurchase.Signals.TryRemoveItems>().Fire(data);
            host.Wait(0.5f);
            Assert.Equal(0, enough);
            Assert.True(Shows(host, "_itemsPurchaseWithVideoPopup(Clone)/_cost: 4"));
            Assert.True(Shows(host, "_itemsPurchaseWithVideoPopup(Clone)/_cell1/_count: 1"));
            Type(host, "_closeButton");

            // The same data is sent again with only ThatchShirt, which the purchase popup refuses
            // to price.
            data.Ingredients = new[] { Ingredient(items, "ThatchShirt", 2) };
            Scene.Resolve<ItemsPurchase.Signals.TryRemoveItems>().Fire(data);
            host.Wait(0.5f);
            Assert.Equal(0, enough);
            // For an unsellable ingredient no purchase popup is shown, and OnEnough still is not
            // called.
            Assert.False(Shows(host, "_itemsPurchaseWithVideoPopup(Clone)/_cost: 4"));

            data.Ingredients = new[] { Ingredient(items, "Plank", 4), Ingredient(items, "Rope", 2) };
            // The player holds 4 planks and 2 ropes, so OnEnough runs within Fire, with no wait
            // before the check.
            Scene.Resolve<ItemsPurchase.Signals.TryRemoveItems>().Fire(data);
            Assert.Equal(1, enough);
        }

        private static Things.Models.Ingredient Ingredient(Things.Models.Items items, string uid, int amount)
        {
            // The ingredient carries the uid as a ThingType and the item looked up in the
            // catalogue by that same uid.
            return new Things.Models.Ingredient { Thing = new Things.Models.ThingType(uid), Amount = amount, Item = items.Get(uid) };
        }
    }
}
