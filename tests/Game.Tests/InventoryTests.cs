/*
 * Checks the backpack window and the containers a player opens in the Game scene. It covers
 * listing, selecting and dragging items between grids, item descriptions, and buying extra cells.
 * It also covers chests built on the raft and loot containers placed in front of the camera. Taps
 * and drags go straight to the cell components as pointer events. Results are read from screen
 * lines, from storages flattened by Cells, from the player record, and from listeners on the
 * dublon and item signals. Tests that need a watched video set AdNetwork.Answer to Watched and
 * restore NotAvailable in finally, because that static answer would otherwise carry over into
 * later tests.
 */
using System.Collections.Generic;
using System.Linq;
using Construct;
using Construct.Controllers;
using Construct.Model;
using Containers;
using Containers.Controllers;
using DropContainers;
using Dublons.Signals;
using Play;
using Save;
using Services.Ads;
using Survival.Controllers;
using Survival.Player3d;
using Survival.Signals;
using Survival.Windows;
using Survival.Widgets.UI.Cells_Controllers;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class InventoryTests
    {
        private static DiContainer Scene => TestGame.Scene;

        private static GameHost Start() => TestGame.StartGame();

        /// <summary>
        /// Starts a game and opens the backpack, waiting 0.2 seconds for its window to draw.
        /// </summary>
        private static GameHost OpenBackpack()
        {
            var host = Start();
            host.Click("_backpackButton");
            host.Wait(0.2f);
            return host;
        }

        /// <summary>
        /// Lists the first count cells as "Uid quantity", or "-" for an empty cell, joined by
        /// commas.
        /// </summary>
        private static string Cells(string storage, int count)
        {
            return string.Join(", ", Scene.ResolveId<IStorage>(storage).Cells.Take(count)
                .Select(c => c.Thing == null ? "-" : c.Thing.Uid.Uid + " " + c.Quantity));
        }

        // The cells of a grid of the open backpack window, in order ("_inventory", "_itemsRight", "_itemsLeft").
        private static UIDragItemCell[] Grid(string grid)
        {
            // Cells are picked by their parent's name and kept in the order the scene search
            // returns them. The tests rely on that order matching the storage's cell order.
            return Object.FindObjectsOfType<UIDragItemCell>().Where(c => c.transform.parent.name == grid).ToArray();
        }

        // A finger taps a cell.
        private static void Tap(Component cell)
        {
            // Down, up and click each bubble from the cell up its hierarchy to the first handler,
            // as a real tap would.
            var data = new PointerEventData(EventSystem.current);
            ExecuteEvents.ExecuteHierarchy(cell.gameObject, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.ExecuteHierarchy(cell.gameObject, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.ExecuteHierarchy(cell.gameObject, data, ExecuteEvents.pointerClickHandler);
        }

        // A finger drags one cell onto another.
        private static void Drag(UIDragItemCell from, UIDragItemCell to)
        {
            // The drop target is given only through pointerEnter. The drag ends at once, with no
            // move events in between.
            var data = new PointerEventData(EventSystem.current) { pointerEnter = to.gameObject };
            from.OnPointerDown(data);
            from.OnBeginDrag(data);
            from.OnEndDrag(data);
        }

        // A loot container lies in front of the player, as an island or a killed enemy leaves one.
        private static DropContainerComponent Chest(TypeDropContainers type)
        {
            // A BoxCollider on the DropContainer layer gives a tap something to hit. The chest is
            // placed 4 units ahead of the camera so it is in view.
            var chest = new GameObject("Chest", typeof(BoxCollider)) { layer = LayerMask.NameToLayer("DropContainer") };
            var component = chest.AddComponent<DropContainerComponent>();
            component.TypeDropContainers = type;
            var camera = Camera.main.transform;
            chest.transform.position = camera.position + camera.forward * 4;
            // Registering the component with DropContainerManager is what lets a tap on "Chest"
            // open a container window.
            Scene.Resolve<DropContainerManager>().CreateContainer(component, null, 0);
            return component;
        }

        [Fact]
        public void TheBackpackButtonOpensTheBackpackAndTheDressedCharacterAndCloseGoesBackToTheHud()
        {
            var host = Start();
            var states = new List<ScreenState>();
            Scene.Resolve<ScreenStateChange>().Listen(states.Add);
            host.Click("_backpackButton");
            host.Wait(0.2f);

            var screen = host.ScreenLines().ToList();
            // The backpack shows fifteen cells. Their labels read 4, 2, 4, 2, 2 for Plank, Rope,
            // Thatch, QuestCanned and QuestBottle, in cell order.
            Assert.Equal(15, screen.Count(l => l.EndsWith("_backpack(Clone)/_main/_inventoryExtendable(Clone)/_inventory/_prefab(Clone)")));
            Assert.Equal(new[] { "4", "2", "4", "2", "2" }, screen.Where(l => l.Contains("_inventory/_prefab(Clone)/_label: "))
                .Select(l => l.Substring(l.LastIndexOf(' ') + 1)));
            Assert.Equal(15, screen.Count(l => l.EndsWith("_backpack(Clone)/_secondary/_inventoryInfoNEW(Clone)/_itemsRight/_prefab(Clone)")));
            // The window brings its own status bar, and the HUD panel is absent while it is open.
            // The worn shirt and pants are active on the player model.
            Assert.Contains(screen, l => l.EndsWith("_backpack(Clone)/_top/_statusHealthBar(Clone)/Health/_currentAmount: 100"));
            Assert.DoesNotContain(screen, l => l.Contains("_hudPanel(Clone)"));
            var player = Object.FindObjectOfType<Player3dView>().transform;
            Assert.True(player.Find("ThatchShirt").gameObject.activeSelf);
            Assert.True(player.Find("ThatchPants").gameObject.activeSelf);

            var closed = 0;
            Scene.Resolve<BackpackClose>().Listen(() => closed++);
            host.Click("_close");
            host.Wait(0.2f);

            // Closing a backpack opened from the HUD does not fire BackpackClose. Closing it over
            // a chest does, as the chest test further down shows.
            Assert.Equal(0, closed);
            screen = host.ScreenLines().ToList();
            Assert.DoesNotContain(screen, l => l.Contains("_backpack(Clone)"));
            Assert.Contains(screen, l => l.EndsWith("_hudPanel(Clone)/_hudBelt(Clone)/_belt/_prefab(Clone)/_amount: 1"));
            // The last screen state reported after closing is None.
            Assert.Equal(ScreenState.None, states.Last());
        }

        [Fact]
        public void ATappedItemIsSelectedAndItsDescriptionsRemoveButtonTrashesIt()
        {
            var host = OpenBackpack();
            // The first "_prefab(Clone)" is the first backpack cell, which holds Plank 4.
            host.Click("_prefab(Clone)");
            host.Wait(0.2f);
            Assert.Equal("Plank", Scene.Resolve<SelectionManager>().Selected.Thing.Uid.Uid);

            host.Click("_buttonRemove");
            host.Wait(0.2f);

            // Remove trashes the whole Plank stack and leaves cell 0 empty, so only one label 4 is
            // left on screen.
            Assert.Equal("-, Rope 2, Thatch 4, QuestCanned 2, QuestBottle 2, -", Cells("backpack", 6));
            Assert.Single(host.ScreenLines(), l => l.EndsWith("_inventory/_prefab(Clone)/_label: 4")); // Thatch's
        }

        [Fact]
        public void DraggingAnItemOntoAnEmptyCellMovesItAndOntoAnotherItemSwapsThem()
        {
            var host = OpenBackpack();
            var cells = Grid("_inventory");

            Drag(cells[0], cells[6]);
            // Plank moves from cell 0 to the empty cell 6.
            Assert.Equal("-, Rope 2, Thatch 4, QuestCanned 2, QuestBottle 2, -, Plank 4", Cells("backpack", 7));

            // The host command counts cells from 1. Here #2 is Rope in cell 1 and #7 is Plank in
            // cell 6, and the drag swaps them.
            host.Execute("drag _inventory/_prefab(Clone) #2 _inventory/_prefab(Clone) #7");
            Assert.Equal("-, Plank 4, Thatch 4, QuestCanned 2, QuestBottle 2, -, Rope 2", Cells("backpack", 7));

            // An oversized swap into a full backpack gives nothing away.
            var items = Scene.Resolve<Things.Models.Items>();
            // The rest works on the model alone. Every backpack cell is filled with Thatch 20, and
            // then cell 0 gets Plank 5.
            var backpack = new CellContainer(Scene.ResolveId<IStorage>("backpack"), items);
            foreach (var c in backpack.Storage.Cells) c.Set(items.Get("Thatch"), 20);
            backpack.Storage.Cells[0].Set(items.Get("Plank"), 5);
            // A one-cell storage whose cell holds at most 2, holding Rope 1.
            var slot = new CellContainer(new Containers.Models.Storage(new Containers.Models.Storage.Settings { Size = 1, Uid = "slot" }), items);
            slot.Storage.Cells[0].SetStackSize(2);
            slot.Storage.Cells[0].Set(items.Get("Rope"), 1);
            // Plank 5 cannot fit a cell that holds 2, and the full backpack has no room for any
            // leftover. SwapOrCombine therefore returns false, and both cells keep what they had.
            Assert.False(slot.SwapOrCombine(0, backpack.Storage.Cells[0], backpack));
            Assert.Equal("Rope 1", slot.Storage.Cells[0].Thing.Uid.Uid + " " + slot.Storage.Cells[0].Quantity);
            Assert.Equal(5, backpack.Storage.Cells[0].Quantity);
        }

        [Fact]
        public void AnEquipmentSlotTakesOnlyItsKindOfCloth()
        {
            OpenBackpack();
            var backpack = Grid("_inventory");
            var equipment = Grid("_itemsRight");

            // Plank is refused by the first equipment slot and stays in the backpack.
            Drag(backpack[0], equipment[0]);
            Assert.Equal("Plank 4", Cells("backpack", 1));
            Assert.Equal("-, ThatchShirt 1, ThatchPants 1", Cells("equipment", 3));

            // The shirt moves to the empty backpack cell 5 and is refused by the pants slot. It is
            // then accepted back into its own slot.
            Drag(equipment[1], backpack[5]);
            Drag(backpack[5], equipment[2]);
            Assert.Equal("-, -, ThatchPants 1", Cells("equipment", 3));
            Drag(backpack[5], equipment[1]);
            Assert.Equal("-, ThatchShirt 1, ThatchPants 1", Cells("equipment", 3));
        }

        // The first commit's Listen closes the popup right after the Android "showTip".
        [Fact]
        public void TheChangeNamePopupClosesAtOnce()
        {
            var host = OpenBackpack();
            var name = TestGame.Resolve<PlayerManager>().GetPlayerJson().Name;
            host.Click("_change");
            host.Wait(0.2f);

            // After 0.2 seconds the popup is already gone, and the player's name is unchanged.
            Assert.DoesNotContain(host.ScreenLines(), l => l.Contains("_changeNamePopup(Clone)"));
            Assert.Equal(name, TestGame.Resolve<PlayerManager>().GetPlayerJson().Name);
        }

        [Fact]
        public void TappingAFoodShowsItsDescriptionWithUseAndTrashUntilItIsClosed()
        {
            var host = OpenBackpack();
            // Cell 3 holds QuestCanned, so the food description opens, with Use and trash buttons
            // and no general item description.
            Tap(Grid("_inventory")[3]);
            host.Wait(0.1f);

            var screen = host.ScreenLines().ToList();
            Assert.Contains("ItemDescriptionView(Clone)/_foodDescription/_title: QUESTCANNED.NAME", screen);
            Assert.Contains("ItemDescriptionView(Clone)/_foodDescription/_text: QuestCanned.Description", screen);
            Assert.Contains("ItemDescriptionView(Clone)/_foodDescription/_buttonUse", screen);
            Assert.Contains("ItemDescriptionView(Clone)/_foodDescription/_buttonRemove", screen);
            Assert.DoesNotContain(screen, l => l.StartsWith("ItemDescriptionView(Clone)/_itemDescription"));

            host.Click("_foodDescription/_buttonClose");
            host.Wait(0.2f);

            Assert.DoesNotContain(host.ScreenLines(), l => l.StartsWith("ItemDescriptionView(Clone)"));
            // Closing the description uses nothing, so there are still 2 cans in cell 3.
            Assert.Equal("QuestCanned 2", Cells("backpack", 4).Split(", ")[3]);
        }

        [Fact]
        public void EquipInAToolsDescriptionPutsItInTheFreeHandCellOfTheBelt()
        {
            var host = Start();
            // The axe is added before the backpack opens. Its grid cell is then found by its index
            // in the storage.
            Scene.Resolve<AddItem>().Fire("Axe", 1);
            host.Click("_backpackButton");
            host.Wait(0.2f);
            Assert.Equal("Hook 1, -", Cells("belt", 2));
            var axe = Scene.ResolveId<IStorage>("backpack").Cells.ToList().FindIndex(c => c.Thing != null && c.Thing.Uid.Uid == "Axe");
            Tap(Grid("_inventory")[axe]);
            host.Wait(0.1f);
            Assert.Contains("ItemDescriptionView(Clone)/_itemDescription/_title: AXE.NAME", host.ScreenLines());

            host.Click("_buttonEquip");
            host.Wait(0.2f);

            // Equip puts the axe in the empty second belt cell, beside the hook, and takes it out
            // of the backpack.
            Assert.Equal("Hook 1, Axe 1", Cells("belt", 2));
            Assert.DoesNotContain(Scene.ResolveId<IStorage>("backpack").Cells, c => c.Thing != null && c.Thing.Uid.Uid == "Axe");
        }

        [Fact]
        public void TheClothesDescriptionOffersNoTrashForClothesThatCannotBeDestroyed()
        {
            var host = OpenBackpack();
            // Equipment cell 1 holds the shirt. Its description offers Ok and no remove button.
            Tap(Grid("_itemsRight")[1]);
            host.Wait(0.1f);

            var screen = host.ScreenLines().ToList();
            Assert.Contains("ItemDescriptionView(Clone)/_clothDescription/_title: THATCHSHIRT.NAME", screen);
            Assert.Contains("ItemDescriptionView(Clone)/_clothDescription/_buttonOk", screen);
            Assert.DoesNotContain("ItemDescriptionView(Clone)/_clothDescription/_buttonRemove", screen);
        }

        [Fact]
        public void BuyingBackpackCellsForDublonsAsksAgainThenExtendsTheBackpack()
        {
            var host = OpenBackpack();
            // 60 dublons cover this purchase. The confirm popup opens, and extending takes 50,
            // leaving 10, and grows the backpack from 15 to 20 drawn cells.
            TestGame.Resolve<PlayerManager>().GetPlayerJson().Dublon = 60;
            host.Click("_buyCells");
            host.Wait(0.2f);
            Assert.Contains(host.ScreenLines(), l => l.EndsWith("_notEnoughSpacePopup(Clone)/_extendButton"));

            host.Click("_extendButton");
            host.Wait(0.2f);

            Assert.Equal(20, Scene.ResolveId<IStorage>("backpack").Cells.Length);
            Assert.Equal(10, TestGame.Resolve<PlayerManager>().GetPlayerJson().Dublon);
            var screen = host.ScreenLines().ToList();
            Assert.DoesNotContain(screen, l => l.Contains("_notEnoughSpacePopup(Clone)"));
            Assert.Equal(20, screen.Count(l => l.EndsWith("_inventoryExtendable(Clone)/_inventory/_prefab(Clone)")));
        }

        [Fact]
        public void ALevelWithANegativePriceIsBoughtThroughTheVideoOrDublonsPopup()
        {
            var host = Start();
            TestGame.Resolve<PlayerManager>().GetPlayerJson().Dublon = 150;
            // Resizing to 20 first means the dublon buy button is hidden and the video button is
            // offered instead.
            Scene.Resolve<ContainersFactory>().ResizeBackpack(20);
            host.Click("_backpackButton");
            host.Wait(0.2f);
            Assert.DoesNotContain(host.ScreenLines(), l => l.EndsWith("_inventoryExtendable(Clone)/_buyCells"));

            host.Click("_buyVideo");
            host.Wait(0.2f);
            // The popup quotes 100. Paying it in dublons takes 150 down to 50 and grows the
            // backpack from 20 to 25 cells.
            Assert.Contains(host.ScreenLines(), l => l.EndsWith("_videoOrDublonsPopup(Clone)/_dudlonsCost: 100"));
            host.Click("_videoOrDublonsPopup(Clone)/_dublons");
            host.Wait(0.2f);

            Assert.Equal(25, Scene.ResolveId<IStorage>("backpack").Cells.Length);
            Assert.Equal(50, TestGame.Resolve<PlayerManager>().GetPlayerJson().Dublon);
            Assert.DoesNotContain(host.ScreenLines(), l => l.Contains("_videoOrDublonsPopup(Clone)"));
            Assert.Equal(25, host.ScreenLines().Count(l => l.EndsWith("_inventoryExtendable(Clone)/_inventory/_prefab(Clone)")));
        }

        [Fact]
        public void AChestTakesAndGivesBackTheWholeBackpackAndGrowsForDublons()
        {
            var host = Start();
            // A normal chest is built at (1, 0, 2) on the raft and tapped by its name. Its window
            // shows 10 cells.
            Scene.Resolve<Builder>().Create(Scene.Resolve<Constructions>().Find("ChestNormal"), Air.Center, new Vector3(1f, 0f, 2f), Quaternion.identity);
            host.Click("ChestNormal");
            host.Wait(0.2f);
            Assert.Equal(10, host.ScreenLines().Count(l => l.EndsWith("_secondary/_chestExtendable(Clone)/_inventory/_prefab(Clone)")));

            // Put-all empties the backpack into the chest's input storage in the same cell order.
            // Get-all brings everything back.
            host.Click("_putAllInChest");
            host.Wait(0.2f);
            Assert.True(Scene.Resolve<Builder>().IsItemInChest("Plank"));
            var chest = Scene.Resolve<StationManager>().Current.StorageInput;
            Assert.Equal("-, -, -, -, -, -", Cells("backpack", 6));
            Assert.Equal("Plank 4, Rope 2, Thatch 4, QuestCanned 2, QuestBottle 2, -", string.Join(", ", chest.Cells.Take(6)
                .Select(c => c.Thing == null ? "-" : c.Thing.Uid.Uid + " " + c.Quantity)));
            host.Click("_getAllFromChest");
            host.Wait(0.2f);
            Assert.Equal("Plank 4, Rope 2, Thatch 4, QuestCanned 2, QuestBottle 2, -", Cells("backpack", 6));

            // Buying chest cells takes 30 of the 40 dublons. The chest grows from 10 to 15 cells,
            // while the backpack stays at 15.
            TestGame.Resolve<PlayerManager>().GetPlayerJson().Dublon = 40;
            host.Click("_chestExtendable(Clone)/_buyCells");
            host.Wait(0.2f);
            host.Click("_extendButton");
            host.Wait(0.2f);

            Assert.Equal(15, chest.Cells.Length);
            Assert.Equal(15, Scene.ResolveId<IStorage>("backpack").Cells.Length);
            Assert.Equal(10, TestGame.Resolve<PlayerManager>().GetPlayerJson().Dublon);

            var closed = 0;
            Scene.Resolve<BackpackClose>().Listen(() => closed++);
            host.Click("_backpack(Clone)/_close");
            host.Wait(0.2f);
            // Closing the backpack over a chest fires BackpackClose once.
            Assert.Equal(1, closed);
        }

        [Fact]
        public void WithTooFewDublonsBuyingCellsOffersTheBankInstead()
        {
            var host = OpenBackpack();
            host.Click("_buyCells");
            // The starting 20 dublons do not cover the cells, so a not-enough-dublons popup opens.
            // The backpack stays at 15 cells and no dublons are taken.
            host.Wait(0.2f);

            Assert.Contains(host.ScreenLines(), l => l.EndsWith("_yesNoPopup(Clone)/_header: POPUPS.NOTENOUGHDUBLONS.HEADER"));
            Assert.Equal(15, Scene.ResolveId<IStorage>("backpack").Cells.Length);
            Assert.Equal(20, TestGame.Resolve<PlayerManager>().GetPlayerJson().Dublon);
        }

        [Fact]
        public void DoublingAnOpenContainersLootForAVideoPutsTwiceItInTheBackpackAndUsesItUp()
        {
            var host = Start();
            var chest = Chest(TypeDropContainers.Open);
            host.Click("Chest");
            host.Wait(0.2f);
            // The loot total and the backpack total are both read while the container window is
            // open, before the video plays.
            var loot = Scene.Resolve<DropContainerManager>().Current.ItemsToDrop.Cells.Sum(c => c.Quantity);
            var before = Scene.ResolveId<IStorage>("backpack").Cells.Sum(c => c.Quantity);
            Assert.Contains(host.ScreenLines(), l => l.EndsWith("_backpack(Clone)/_secondary/_dropContainer(Clone)/_header: Open.Name"));

            AdNetwork.Answer = AdAnswer.Watched;
            try
            {
                host.Click("_onDouble");
                host.Wait(0.2f);
            }
            finally
            {
                AdNetwork.Answer = AdAnswer.NotAvailable;
            }

            Assert.DoesNotContain(host.ScreenLines(), l => l.Contains("_backpack(Clone)"));
            // A destroyed Unity object compares equal to null, so this shows the container was
            // used up.
            Assert.True(chest == null);
            // The loot must be at least 2, and the backpack must grow by exactly twice the loot.
            Assert.True(loot >= 2);
            Assert.Equal(before + 2 * loot, Scene.ResolveId<IStorage>("backpack").Cells.Sum(c => c.Quantity));
        }

        [Fact]
        public void AClosedContainerNeedsAnAxeToBreakItOpen()
        {
            var host = Start();
            Chest(TypeDropContainers.Close);
            host.Click("Chest");
            host.Wait(0.2f);
            Assert.Contains(host.ScreenLines(), l => l.EndsWith("_backpack(Clone)/_secondary/_dropContainerClosed(Clone)/_header: Close.Name"));

            // Without an axe, breaking shows the NEEDAXE message and the closed container stays.
            host.Click("_onBreakAxe");
            host.Wait(0.2f);
            Assert.Contains(host.ScreenLines(), l => l.Contains("NEEDAXE"));
            Assert.Contains(host.ScreenLines(), l => l.Contains("_dropContainerClosed(Clone)"));

            // OnBack is fired and an axe is added. The next break then opens the container with
            // its take-all button.
            Scene.Resolve<Acme.Gui.Signals.OnBack>().Fire();
            Scene.Resolve<AddItem>().Fire("Axe", 1);
            host.Click("_onBreakAxe");
            host.Wait(0.2f);
            Assert.Contains(host.ScreenLines(), l => l.EndsWith("_backpack(Clone)/_secondary/_dropContainer(Clone)/_onTakeAll"));
        }

        [Fact]
        public void AMainBoxGivesOnePrizePerStepTheFirstFreeTheNextForDublonsThenIsUsedUp()
        {
            var host = Start();
            var chest = Chest(TypeDropContainers.Main);
            host.Click("Chest");
            host.Wait(0.2f);
            // The box shows three prize slots.
            Assert.Equal(3, host.ScreenLines().Count(l => l.Contains("_mainBoxOpen(Clone)/_layout/_prefabItemSlot(Clone)/_count")));
            var paid = new List<int>();
            // Every dublon charge is recorded by its cost. Prizes are counted by the cells of each
            // item group handed out.
            Scene.Resolve<DublonSignals>().DublonSubtract.Listen((cost, enough, notEnough, placement) => paid.Add(cost));
            var prizes = 0;
            Scene.Resolve<AddItemGroup>().Listen(data => prizes += data.Cells.Length);

            // Three opens, with a reopen prompt after each of the first two. The first open
            // charges nothing, the second charges 5 and the third 10, and together they give three
            // prizes and empty the slots.
            for (var step = 0; step < 3; step++)
            {
                host.Click("_open");
                host.Wait(0.2f);
                if (step < 2)
                {
                    Assert.Contains(host.ScreenLines(), l => l.EndsWith("_mainBoxPrizeOpen(Clone)/_againText: MainBox.Reopen"));
                    host.Click("_againButton");
                    host.Wait(0.2f);
                }
            }

            Assert.DoesNotContain(host.ScreenLines(), l => l.Contains("_mainBoxOpen(Clone)/_layout/_prefabItemSlot(Clone)"));
            Assert.Equal(new[] { 5, 10 }, paid);
            Assert.Equal(3, prizes);

            host.Click("_close");
            host.Wait(0.2f);
            // Closing destroys the used box.
            Assert.True(chest == null);
            Assert.DoesNotContain(host.ScreenLines(), l => l.Contains("_mainBoxOpen(Clone)"));
        }

        [Fact]
        public void AnArmyBoxGivesAPrizeForAVideoThenOneForDublonsAndIsUsedUpOnClose()
        {
            var host = Start();
            AdNetwork.Answer = AdAnswer.Watched;
            try
            {
                // The first open of this box type is paid by the video. The second quotes a cost
                // of 10 and is paid in dublons.
                var chest = Chest(TypeDropContainers.Close2);
                var prizes = 0;
                Scene.Resolve<AddItemGroup>().Listen(data => prizes += data.Cells.Length);
                host.Click("Chest");
                host.Wait(0.2f);
                Assert.Contains(host.ScreenLines(), l => l.EndsWith("_armyBoxOpen(Clone)/_textVideoShow"));

                host.Click("_open");
                host.Wait(0.2f);
                Assert.Contains(host.ScreenLines(), l => l.EndsWith("_armyBoxOpen(Clone)/_cost: 10"));
                host.Click("_open");
                host.Wait(0.2f);

                // Two prizes are given, and no open button is left.
                Assert.Equal(2, prizes);
                Assert.DoesNotContain(host.ScreenLines(), l => l.EndsWith("_armyBoxOpen(Clone)/_open"));
                host.Click("_close");
                host.Wait(0.2f);
                Assert.True(chest == null);
            }
            finally
            {
                AdNetwork.Answer = AdAnswer.NotAvailable;
            }
        }

        [Fact]
        public void TheLotteryBoxOnTheRaftGivesItsPrizesTheFirstFreeThenForDublons()
        {
            var host = Start();
            var paid = new List<int>();
            Scene.Resolve<DublonSignals>().DublonSubtract.Listen((cost, enough, notEnough, placement) => paid.Add(cost));
            host.Click("LotteryBox");
            host.Wait(0.2f);
            // Three slots at the start. A free open and then a reopen costing 5 leave two slots,
            // and another open and reopen leave one.
            Assert.Equal(3, host.ScreenLines().Count(l => l.Contains("_lotteryBox(Clone)/_slot") && l.Contains("/_count: ")));

            host.Click("_openFree");
            host.Wait(0.2f);
            Assert.Contains(host.ScreenLines(), l => l.Contains("_mainBoxPrizeOpen(Clone)/_itemSlot/_count: "));
            host.Click("_againButton");
            host.Wait(0.2f);
            Assert.Contains(host.ScreenLines(), l => l.EndsWith("_lotteryBox(Clone)/_cost: 5"));
            Assert.Equal(2, host.ScreenLines().Count(l => l.Contains("_lotteryBox(Clone)/_slot") && l.Contains("/_count: ")));
            host.Click("_open");
            host.Wait(0.2f);
            host.Click("_againButton");
            host.Wait(0.2f);

            // The free open still goes through DublonSubtract with a cost of 0, unlike the main
            // box, whose free step records no charge.
            Assert.Equal(new[] { 0, 5 }, paid);
            Assert.Single(host.ScreenLines(), l => l.Contains("_lotteryBox(Clone)/_slot") && l.Contains("/_count: "));
        }

        [Fact]
        public void AHookedDublonChestGivesThreeDublonsForAVideo()
        {
            var host = Start();
            AdNetwork.Answer = AdAnswer.Watched;
            try
            {
                // Hooking a DublonStatic item opens a dublon chest offering 3. The video adds
                // them, taking 20 to 23, and closes the chest window.
                Scene.Resolve<AddSpecialItem>().Fire("DublonStatic");
                host.Wait(0.2f);
                Assert.Contains(host.ScreenLines(), l => l.EndsWith("_dublonChestOpen(Clone)/_text: 3"));

                host.Click("_video");
                host.Wait(0.2f);

                Assert.Equal(23, TestGame.Resolve<PlayerManager>().GetPlayerJson().Dublon);
                Assert.DoesNotContain(host.ScreenLines(), l => l.Contains("_dublonChestOpen(Clone)"));
            }
            finally
            {
                AdNetwork.Answer = AdAnswer.NotAvailable;
            }
        }
    }
}
