/*
 * Plays the Game scene through the host's taps and drags and checks how the HUD and the player
 * respond. Each test starts a fresh game and resolves signals, models and storages from the scene
 * container. It then listens to signals or reads status values and storages, and matches screen
 * lines by path text. Small helpers sum an item across a storage's cells, test whether any screen
 * line contains a path, and poll the world for a floating item the hook can reach. Some tests put
 * items straight into belt cells, or simulate pointer events on UI objects, where no HUD button
 * leads there.
 */
using System.Linq;
using Containers;
using Play;
using Save;
using Survival.Components;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Survival.Views;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // The HUD's controls and the player: buttons, the sticks, the item in hand, status, damage and death.
    public class HudTests
    {
        private static DiContainer Scene => TestGame.Scene;

        private static GameHost Start() => TestGame.StartGame();

        /// <summary>
        /// Sums the quantity of every cell holding the given uid, so a stack split over several
        /// cells counts as one total. The result is 0 when no cell holds it.
        /// </summary>
        private static int Count(string storage, string uid)
        {
            return Scene.ResolveId<IStorage>(storage).Cells.Where(c => c.Thing != null && c.Thing.Uid.Uid == uid).Sum(c => c.Quantity);
        }

        /// <summary>
        /// Uses a substring match, so a path also matches its child lines and any "name: value"
        /// text after it.
        /// </summary>
        private static bool Shows(GameHost host, string path)
        {
            return host.ScreenLines().Any(l => l.Contains(path));
        }

        // The first floating item (by the name a tap finds) that drifts within the hook's reach.
        private static GameObject FloatingItemInReach(GameHost host, Transform player)
        {
            // Polls up to 120 times at half-second steps, about a minute of game time. It looks
            // for pickables whose name ends in ActiveSpawn and that lie less than 12 units from
            // the player, and returns null if none drifts in.
            for (var i = 0; i < 120; i++)
            {
                var item = Object.FindObjectsOfType<PickableComponent>().Select(p => p.gameObject)
                    .FirstOrDefault(go => go.name.EndsWith("ActiveSpawn") && Vector3.Distance(go.transform.position, player.position) < 12f);
                if (item != null)
                {
                    return item;
                }

                host.Wait(0.5f);
            }

            return null;
        }

        [Fact]
        public void TheHudButtonsOpenTheBackpackTheCraftingAndTheSettings()
        {
            var host = Start();

            // Each button must open its window under UIHudInterface, and _close must remove it
            // again. The button name serves as the assertion message, so a failure says which pair
            // broke.
            foreach (var (button, window) in new[] { ("_backpackButton", "_backpack(Clone)"), ("_craftingButton", "_crafting(Clone)"), ("_settingsButton", "_pause(Clone)") })
            {
                host.Click(button);
                host.Wait(0.5f);
                Assert.True(Shows(host, "UIHudInterface/" + window), button);
                host.Click("_close");
                host.Wait(1);
                Assert.False(Shows(host, "UIHudInterface/" + window), button);
            }
        }

        [Fact]
        public void TheMapButtonStaysLockedUntilTheTutorialIsDone()
        {
            var host = Start();

            host.Click("_mapButton");
            host.Wait(0.2f);

            // The tap leaves the lock icon showing and opens no map window.
            Assert.True(Shows(host, "_hudControls(Clone)/_iconLock"));
            Assert.False(Shows(host, "UIHudInterface/_mapComplex"));
        }

        [Fact]
        public void TheMoveStickWalksThePlayerOffTheRaftToSwimWithoutTheBeltAndBackAboard()
        {
            var host = Start();
            var player = Object.FindObjectOfType<Movement>().transform;
            var swims = new System.Collections.Generic.List<bool>();
            // Every Swimming value is recorded, so the list shows both how many changes happened
            // and in what order.
            Scene.Resolve<Swimming>().Listen(swims.Add);

            host.Drag("_joystickMove", 0, 80, 3);

            // Three seconds of pushing up on the move stick carry the player past z 3 into the
            // water. That must raise exactly one Swimming(true) and hide the belt.
            Assert.True(player.position.z > 3f);
            Assert.Equal(new[] { true }, swims);
            Assert.False(Shows(host, "_hudBelt(Clone)"));

            host.Drag("_joystickMove", 0, -80, 3);

            Assert.False(swims.Last());
            // Dragging back ends the swim with false and leaves the player above y 0.5, aboard
            // again, with the belt and the hook's amount shown once more.
            Assert.True(player.position.y > 0.5f);
            Assert.True(Shows(host, "_hudBelt(Clone)/_belt/_prefab(Clone)/_amount: 1"));
        }

        [Fact]
        public void TappingAFloatingItemThrowsTheHookWhichBringsItAboardForExperience()
        {
            var host = Start();
            var player = Object.FindObjectOfType<Movement>().transform;
            var experience = 0;
            Scene.Resolve<AddExpirience>().Listen(amount => experience += amount);
            var item = FloatingItemInReach(host, player);
            Assert.NotNull(item);
            var uid = item.GetComponent<PickableComponent>().Uid;
            // The count is taken before the pull, so any pickup of that uid raises it, whatever
            // the item turns out to be.
            var before = Count("backpack", uid);

            // Turn to face it (the look touchpad), then tap it.
            for (var i = 0; i < 20 && Vector3.Angle(Camera.main.transform.forward, item.transform.position - player.position) > 40f; i++)
            {
                // Small rightward look drags, at most 20, until the camera faces within 40 degrees
                // of the item. The item is then tapped by its name.
                host.Drag("_joystickLook", 100, 0, 0.02f);
            }

            host.Click(item.name);
            // Six seconds cover the throw, the pull and the pickup. The item ends up deactivated
            // rather than destroyed.
            host.Wait(6);

            Assert.False(item.activeSelf);
            Assert.True(Count("backpack", uid) > before);
            // One pickup is expected to grant 5 experience.
            Assert.Equal(5, experience);
        }

        [Fact]
        public void ATapOnTheNameOfTwoPlanksInSightHooksTheNearer()
        {
            var host = Start();
            host.Drag("_joystickLook", 0, 450, 0.02f); // up to the horizon
            var spawn = Scene.Resolve<TestSpawnPickable>();
            // The two planks are placed 25 and 7 units out along the camera's level forward
            // direction and 1.6 below it. The newest pickable found is taken as the one just
            // spawned.
            var planks = new[] { 25f, 7f }.Select(distance =>
            {
                spawn.Fire("Plank");
                var plank = Object.FindObjectsOfType<PickableComponent>().Last().gameObject;
                var forward = Camera.main.transform.forward;
                plank.transform.position = Camera.main.transform.position + new Vector3(forward.x, 0, forward.z).normalized * distance - Vector3.up * 1.6f;
                return plank;
            }).ToList();

            // Both planks carry this name, so the tap has to choose between them. The 7-unit plank
            // is hooked while the 25-unit one stays active.
            host.Click("Plank(Clone)ActiveSpawn");
            host.Wait(6);

            Assert.True(planks[0].activeSelf);
            Assert.False(planks[1].activeSelf);
        }

        [Fact]
        public void LookingAtAStationTurnsTheActionButtonIntoOpeningIt()
        {
            var host = Start();
            var activities = Scene.Resolve<Survival.Activities.ActivityController>();
            // function_icon_06 is expected as the first action icon only once a station is in
            // view, not at the start.
            Assert.NotEqual("function_icon_06", activities.GetActiveIcons()[0]);

            // This look drag turns the view onto the lottery box standing on the raft. The action
            // button then opens its window.
            host.Drag("_joystickLook", -62, -133, 0.06f);
            host.Wait(0.2f);
            Assert.Equal("function_icon_06", activities.GetActiveIcons()[0]);

            host.Click("ActionButton");
            host.Wait(0.5f);

            Assert.True(Shows(host, "UIHudInterface/_lotteryBox(Clone)/_openFree"));
        }

        [Fact]
        public void ABuildingItemTakenInHandFromTheBeltLooksForAPlaceToBuildIt()
        {
            var host = Start();
            var places = new System.Collections.Generic.List<string>();
            Scene.Resolve<Construct.Model.FindConstructionPlace>().Listen(places.Add);
            var belt = Scene.ResolveId<IStorage>("belt");
            // The item is put in the second belt cell and swapped into the first. belt.Fire() is
            // called after these direct cell edits so the change is announced.
            belt.Cells[1].Put(Scene.Resolve<Things.Models.Items>().Get("ThatchFoundation"), 2);
            belt.Cells[0].Swap(belt.Cells[1]);
            belt.Fire();
            host.Wait(0.2f);

            // Tapping the belt cell takes the foundation in hand, which must ask exactly once for
            // a place to build it.
            host.Click("_prefab(Clone)");
            host.Wait(0.2f);

            Assert.Equal(new[] { "ThatchFoundation" }, places);
        }

        [Fact]
        public void AWorldMarkerIsDrawnOnTheHudTakesTapsAndHidesWhileTheGameIsPausedOrASharkAttacks()
        {
            var host = Start();
            var taps = 0;
            // Panels that already exist, inactive ones included, are listed first. This lets the
            // Single below pick out the panel made for this marker.
            var others = Object.FindObjectsOfType<Markers.UIMarkerPanel>(true).ToList();
            var marker = new Markers.Models.Marker("Buoy", "icon_box", new Vector3(1f, 0.5f, 12f), 2f, onClick: () => taps++);
            Scene.Resolve<Markers.Signals.ListenMarker>().Fire(marker);
            host.Wait(0.2f);
            var panel = Object.FindObjectsOfType<Markers.UIMarkerPanel>(true).Single(p => !others.Contains(p)).gameObject;
            Assert.True(panel.activeInHierarchy);
            // The marker's panel must be placed under the HUD controls panel.
            Assert.True(panel.transform.IsChildOf(Object.FindObjectOfType<Survival.Views.UIHudControlsPanel>().transform));

            // A tap is simulated at the panel's own position through the down, up and click
            // handlers, each bubbling up the hierarchy. The marker's onClick must run once.
            var data = new PointerEventData(EventSystem.current) { position = panel.transform.position, pressPosition = panel.transform.position };
            ExecuteEvents.ExecuteHierarchy(panel, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.ExecuteHierarchy(panel, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.ExecuteHierarchy(panel, data, ExecuteEvents.pointerClickHandler);
            Assert.Equal(1, taps);

            // The panel must hide on Pause(true) and come back on Pause(false). A
            // SharkAttacked(true) must hide it as well.
            Scene.Resolve<Acme.Gui.Signals.Pause>().Fire(true);
            host.Wait(0.2f);
            Assert.False(panel.activeInHierarchy);
            Scene.Resolve<Acme.Gui.Signals.Pause>().Fire(false);
            host.Wait(0.2f);
            Assert.True(panel.activeInHierarchy);

            Scene.Resolve<Acme.Gui.Signals.SharkAttacked>().Fire(true);
            host.Wait(0.2f);
            Assert.False(panel.activeInHierarchy);
        }

        [Fact]
        public void ACastRodBringsAFishingTrophyWhenTheBobberIsTappedInTime()
        {
            var host = Start();
            var caught = new System.Collections.Generic.List<string>();
            Scene.Resolve<Statistics.Signals.StatisticsInc>().Listen(caught.Add);
            var belt = Scene.ResolveId<IStorage>("belt");
            // The fishing rod is moved into the first belt cell the same way as the building item
            // above. Two seconds let it come to hand.
            belt.Cells[1].Put(Scene.Resolve<Things.Models.Items>().Get("FishingRod"), 1);
            belt.Cells[0].Swap(belt.Cells[1]);
            belt.Fire();
            host.Wait(2);
            var before = Scene.ResolveId<IStorage>("backpack").Cells.Sum(c => c.Quantity);

            // First cast: the bobber button shows 1.5 seconds after casting. A tap 3.5 seconds
            // later catches, which hides the bobber, adds to the backpack, counts
            // player.fishCaught and wears the rod's durability.
            host.Click("ActionButton");
            host.Wait(1.5f);
            Assert.True(Shows(host, "_fishingBobber(Clone)/_buttonSprite"));
            host.Wait(3.5f);
            host.Click("ActionButton");
            host.Wait(0.5f);

            Assert.False(Shows(host, "_fishingBobber(Clone)/_buttonSprite"));
            Assert.Contains("player.fishCaught", caught);
            Assert.True(Scene.ResolveId<IStorage>("backpack").Cells.Sum(c => c.Quantity) > before);
            Assert.True(belt.Cells[0].Durability < 100);

            // The next bites: a tap while the ring is still shrinking loses the fish; once it has shrunk onto the
            // bobber (its _image shows), a tap catches.
            for (var cast = 2; cast <= 3; cast++)
            {
                host.Wait(1);
                // Cast, then tap right after the bite. The catch count must not rise, so on cast 2
                // it is still 1.
                host.Click("ActionButton");
                host.Wait(1.5f);
                Assert.True(Shows(host, "_fishingBobber(Clone)/_buttonSprite"));
                host.Click("ActionButton");
                host.Wait(1);
                Assert.Equal(cast - 1, caught.Count(s => s == "player.fishCaught"));

                // Cast again and poll up to 50 times, at 0.2 seconds each, for the bobber image,
                // then tap. This time the catch count equals the cast number.
                host.Click("ActionButton");
                for (var i = 0; i < 50 && !Shows(host, "_fishingBobber(Clone)/_image"); i++)
                {
                    host.Wait(0.2f);
                }

                host.Click("ActionButton");
                host.Wait(0.5f);
                Assert.Equal(cast, caught.Count(s => s == "player.fishCaught"));
            }
        }

        [Fact]
        public void DuringASharkAttackTheHookInHandHitsTheSharkThePlayerFaces()
        {
            var host = Start();
            // The single shark manager is told its action is done, which brings on an attack
            // within five seconds. Tapping its marker then turns the player toward it.
            var shark = Scene.Resolve<Survival.Ai.Enemy.EnemyFabric>().GetManagers().Values
                .Single(e => e is DefaultNamespace.Survival.Ai.EnemyShark.ManagerEnemyShark);
            Scene.Resolve<EnemyActionDone>().Fire(shark.GetUid, DefaultNamespace.Survival.Ai.Enemy.TypeEndAction.Done);
            host.Wait(5);
            host.Click("_marker(Clone)");
            host.Wait(1);

            host.Click("ActionButton");
            host.Wait(1);

            var bar = Object.FindObjectOfType<DamageSystem.HealthBar.UIHealthBarPanel>();
            // One hook hit drops the shark's health slider from full to 0.9, and the hook in the
            // first belt cell loses durability.
            Assert.Equal(0.9f, bar.GetComponentInChildren<UnityEngine.UI.Slider>().value, 3);
            Assert.True(Scene.ResolveId<IStorage>("belt").Cells[0].Durability < 100);
        }

        [Fact]
        public void TheHookIsNotThrownWhileSwimming()
        {
            var host = Start();
            var hook = Scene.Resolve<Survival.Drawers.HookDrawer>();

            // A throw cut short by a swim does not keep the hook from the next one.
            host.Click("ActionButton");
            // The swim starts 0.4 seconds into the throw and then ends. The hook being active 1.5
            // seconds after the second press shows that press threw it.
            host.Wait(0.4f);
            Scene.Resolve<Swimming>().Fire(true);
            host.Wait(0.5f);
            Scene.Resolve<Swimming>().Fire(false);
            host.Click("ActionButton");
            host.Wait(1.5f);
            Assert.True(hook.gameObject.activeSelf);

            // Three seconds on the move stick put the player in the water, as in the swim test
            // above. An action pressed there must leave the hook inactive.
            host.Drag("_joystickMove", 0, 80, 3);

            host.Click("ActionButton");
            host.Wait(1);

            Assert.False(hook.gameObject.activeSelf);
        }

        [Fact]
        public void HungerAndThirstFallOverTimeAndCannedFoodFromTheBackpackRaisesHunger()
        {
            var host = Start();
            var status = Scene.Resolve<PlayerStatus>();
            // Over 60 seconds hunger falls from 100 to 94 and thirst to 93.
            host.Wait(60);
            Assert.Equal(94, status.Hunger.Value);
            Assert.Equal(93, status.Thirst.Value);

            host.Click("_backpackButton");
            host.Wait(0.2f);
            var canned = Object.FindObjectsOfType<Survival.Widgets.UI.Cells_Controllers.UIDragItemCell>()
                .Where(c => c.transform.parent.name == "_inventory").ElementAt(3).gameObject;
            var data = new PointerEventData(EventSystem.current);
            ExecuteEvents.ExecuteHierarchy(canned, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.ExecuteHierarchy(canned, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.ExecuteHierarchy(canned, data, ExecuteEvents.pointerClickHandler);
            host.Wait(0.2f);
            host.Click("_buttonUse");
            host.Wait(0.2f);

            // Using one can brings hunger back to 100 and leaves 1 of the 2 cans.
            Assert.Equal(100, status.Hunger.Value);
            Assert.Equal(1, Count("backpack", "QuestCanned"));
        }

        [Fact]
        public void AnEmptyStomachRaisesTheAlertWhichPausesTheDrainOnHealthUntilItIsClosed()
        {
            var host = Start();
            var characteristics = Scene.Resolve<Survival.Scales.Interfaces.ICharacteristicManager>();
            var status = Scene.Resolve<PlayerStatus>();

            // A down change of 100 empties Hunger, as the alert's 0 shows.
            characteristics.Change("Hunger", new Survival.Scales.ChangesData(Survival.Scales.DataBase.EffectType.down, 0, 100));
            host.Wait(11);

            Assert.True(Shows(host, "EventsMessageView/_text1: EventMessage.Hunger0"));
            Assert.True(Shows(host, "UIHudInterface/_thirstHungerAlert(Clone)/_hungerText: 0"));
            // While the alert stays open, 11 seconds pass with health still at 100.
            Assert.Equal(100, status.Health.Value);

            host.Click("_close");
            host.Wait(11);

            Assert.False(Shows(host, "_thirstHungerAlert(Clone)"));
            // After closing it, the next 11 seconds cost 2 health, from 100 down to 98.
            Assert.Equal(98, status.Health.Value);
        }

        [Fact]
        public void AfterTheThirstAlertOverTheHudIsClosedTheMoveStickWalksThePlayerAgain()
        {
            var host = Start();
            var player = Object.FindObjectOfType<Movement>().transform;
            var characteristics = Scene.Resolve<Survival.Scales.Interfaces.ICharacteristicManager>();

            // A down change of 70 leaves Thirst at 30, which raises the alert without emptying the
            // stat.
            characteristics.Change("Thirst", new Survival.Scales.ChangesData(Survival.Scales.DataBase.EffectType.down, 0, 70));
            host.Wait(0.5f);
            Assert.True(Shows(host, "UIHudInterface/_thirstHungerAlert(Clone)/_thirstText: 30"));
            host.Click("_close");
            host.Wait(0.5f);
            var before = player.position;

            host.Drag("_joystickMove", 0, -80, 1);

            // One second on the move stick must move the player more than a unit, so closing the
            // alert hands the controls back.
            Assert.True(Vector3.Distance(before, player.position) > 1f);
        }

        [Fact]
        public void ABlowFlashesTheHudFromItsSideAndLowersHealth()
        {
            var host = Start();
            var status = Scene.Resolve<PlayerStatus>();

            // Health is expected to end at 70 after both blows, that is, 100 less 30.
            Scene.Resolve<Damage>().Fire("Shark", 30);
            Scene.Resolve<DamageWithPosition>().Fire("Shark", 10, new Vector3(1, 0, 20));
            host.Wait(0.1f);

            Assert.Equal(70, status.Health.Value);
            Assert.True(Shows(host, "_hudDamage(Clone)/_damageScreen"));
            // The blow positioned at (1, 0, 20) must light the front zone and not the back one.
            // The damage screen must be gone 1.5 seconds later.
            Assert.True(Shows(host, "_hudDamage(Clone)/_zoneDamage/_zoneFront"));
            Assert.False(Shows(host, "_hudDamage(Clone)/_zoneDamage/_zoneBack"));
            host.Wait(1.5f);
            Assert.False(Shows(host, "_hudDamage(Clone)/_damageScreen"));
        }

        [Fact]
        public void DeathSavesThePlayerAsDeadAndEndsTheGame()
        {
            var host = Start();

            Scene.Resolve<Damage>().Fire("Shark", 100);
            host.Wait(1);

            // A 100-point blow is fatal within a second. The scene switches to GameOver, and the
            // saved player is marked dead with the blow's source as the cause.
            Assert.Equal("GameOver", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            var player = TestGame.Resolve<PlayerManager>().GetPlayerJson();
            Assert.True(player.IsDie);
            Assert.Equal("Shark", player.Death);
        }

        [Fact]
        public void NoDamageIsTakenInTheSandbox()
        {
            Start();
            var status = Scene.Resolve<PlayerStatus>();
            // The flag is turned on only around the blow and turned off again in finally, so later
            // tests start outside the sandbox.
            SaveGameManager.SandboxEnabled = true;
            try
            {
                Scene.Resolve<Damage>().Fire("Shark", 30);
            }
            finally
            {
                SaveGameManager.SandboxEnabled = false;
            }

            Assert.Equal(100, status.Health.Value);
        }

        [Fact]
        public void ExperienceFillsTheLevelAndALevelUpRaisesTheMaximumHealth()
        {
            var host = Start();
            var status = Scene.Resolve<PlayerStatus>();

            // 60 experience is not enough for level 2. Another 40, making 100 in all, is.
            Scene.Resolve<AddExpirience>().Fire(60);
            host.Wait(0.1f);
            Assert.True(Shows(host, "_statusHealthBar(Clone)/_level: 1"));

            Scene.Resolve<AddExpirience>().Fire(40);
            host.Wait(1);

            Assert.True(Shows(host, "_statusHealthBar(Clone)/_level: 2"));
            // The level up raises maximum health to 110 and fills it. The saved Level reads 1
            // while the HUD reads level 2.
            Assert.Equal(110, status.Health.Maximum);
            Assert.Equal(110, status.Health.Value);
            Assert.Equal(1, TestGame.Resolve<PlayerManager>().GetPlayerJson().Level);
        }
    }
}
