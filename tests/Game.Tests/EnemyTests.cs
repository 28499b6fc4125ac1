/*
 * Checks enemy behaviour in a running game: the shark around the raft, zombies arriving on raid
 * rafts, island crabs, spiders and soldiers, and the bow. Tests resolve spawners and signals from
 * the scene's container, let time pass with host.Wait, and record what happens by listening to
 * signals such as Damage, AddExpirience, SharkAttacked and EventMessage into lists. A death is
 * checked by the body moving to the DropContainer layer, and damage to the raft by counting
 * ConstructionInstance objects before and after. Raft puts an enemy aboard a moving vehicle,
 * Enemy<T> finds the single registered manager of one type, and TakeBow equips a bow through the
 * backpack UI.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Signals;
using Construct.Model;
using DefaultNamespace.Survival.Ai.Enemy;
using DefaultNamespace.Survival.Ai.EnemyShark;
using Play;
using Save;
using Survival.Ai.Enemy;
using Survival.Ai.Enemy.Interfaces;
using Survival.Signals;
using UnityEngine;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class EnemyTests
    {
        /// <summary>
        /// Starts a new game; the shark is already registered once it returns.
        /// </summary>
        private static GameHost Start() => TestGame.StartGame();

        private static DiContainer Scene => TestGame.Scene;

        // A raft with enemies on board drifting along its path, as the spawner sends it.
        private static IEnemyManager Raft(string vehicle, string enemy)
        {
            // Creates the vehicle first so the passenger can be seated on it before it starts
            // along its path.
            var raft = Scene.Resolve<Survival.Ai.Vehicles.VehiclesSpawingManager>().CreateRaft(vehicle);
            // The enemy is created at the origin and then moved aboard, 0.2 above the raft's
            // position.
            var passenger = Scene.Resolve<EnemyFabric>().Create(new Survival.Ai.Enemy.Models.EnemyIndex(enemy, 1), Vector3.zero, Vector3.zero);
            raft.SetPassenger(passenger.GetObject, new Vector3(0, 0.2f, 0));
            raft.StartMove();
            return passenger;
        }

        /// <summary>
        /// Single throws unless exactly one registered manager is of type T, so the test fails when
        /// there are none or two.
        /// </summary>
        private static IEnemyManager Enemy<T>() => Scene.Resolve<EnemyFabric>().GetManagers().Values.Single(e => e is T);

        [Fact]
        public void ASharkIsSpawnedAroundTheRaftAndCircles()
        {
            var host = Start();
            var shark = Enemy<ManagerEnemyShark>();
            // The position taken before the wait shows both that the shark moves and how far out
            // it was spawned.
            var before = shark.GetObject.transform.position;
            host.Wait(2);

            Assert.Equal("Enemies", shark.GetObject.transform.parent.parent.name);
            Assert.NotEqual(before, shark.GetObject.transform.position);
            // Only x and z are measured, so depth does not count: the shark starts more than 5 m
            // across from the origin.
            Assert.True(new Vector2(before.x, before.z).magnitude > 5);
        }

        [Fact]
        public void WhenItsAttackComesTheSharkSwimsToTheRaftAndBitesAPieceOff()
        {
            var host = Start();
            var shark = Enemy<ManagerEnemyShark>();
            var attacked = new List<bool>();
            Scene.Resolve<SharkAttacked>().Listen(attacked.Add);
            var messages = new List<string>();
            Scene.Resolve<EventMessage>().Listen((uid, type) => messages.Add(uid + " " + type));
            var pieces = Object.FindObjectsOfType<ConstructionInstance>().Length;

            // Reporting the shark's current action as done moves it on to its next action, the
            // attack.
            Scene.Resolve<EnemyActionDone>().Fire(shark.GetUid, TypeEndAction.Done);
            host.Wait(5);
            Assert.Equal(new[] { true }, attacked);
            // At 5 s the attack has begun but no piece has been bitten off yet.
            Assert.Equal(pieces, Object.FindObjectsOfType<ConstructionInstance>().Length);
            host.Wait(12);

            // Twelve seconds later the attack has ended (false), one piece is gone, and three
            // event messages came in order.
            Assert.Equal(new[] { true, false }, attacked);
            Assert.Equal(pieces - 1, Object.FindObjectsOfType<ConstructionInstance>().Length);
            Assert.Equal(new[] { "SharkAttack Start", "SharkAttack Finish", "SharkDestroy Timer" }, messages);
        }

        // The shark of a new player only circles; when the tutorial ends (Quest12 starts), its attack is timed,
        // 240-420 s away.
        [Fact]
        public void WhenTheTutorialEndsTheSharkTimesItsAttack()
        {
            var host = Start();
            var timer = Object.FindObjectOfType<Acme.Utils.GameTimer>();
            // Scans timer ids 1 to 100 for any whose remaining time lies above 230 and at most 420
            // seconds.
            bool attackTimed() => Enumerable.Range(1, 100).Any(id => timer.GetRemainingTime(id) > 230 && timer.GetRemainingTime(id) <= 420);
            Assert.NotNull(Enemy<ManagerEnemyShark>());
            // Before the tutorial ends, no such timer exists.
            Assert.False(attackTimed());

            // The tutorial ends after these two statistics are sent, and TutorialDone reads true.
            Scene.Resolve<Statistics.Signals.StatisticsAdd>().Fire("quest.end.Quest8", 1);
            Scene.Resolve<Statistics.Signals.StatisticsInc>().Fire("player.jumps");
            Assert.True(Quests.EventQuestStarter.TutorialDone);
            Assert.True(attackTimed());

            // A new player again, so that the finished tutorial (a static) does not reach the next tests.
            TestGame.StartGame(3);
        }

        // The map (or an island trip) pauses the game while the shark bites: the piece stays until the pause ends.
        [Fact]
        public void ASharkBitingWhenTheGamePausesStopsAndBitesThePieceOffAfterThePause()
        {
            var host = Start();
            var shark = Enemy<ManagerEnemyShark>();
            var pieces = Object.FindObjectsOfType<ConstructionInstance>().Length;
            Scene.Resolve<EnemyActionDone>().Fire(shark.GetUid, TypeEndAction.Done);
            host.Wait(5);

            // The pause lasts 15 s, longer than the 12 s an unpaused bite takes, and the piece
            // stays.
            Scene.Resolve<Pause>().Fire(true);
            host.Wait(15);
            Assert.Equal(pieces, Object.FindObjectsOfType<ConstructionInstance>().Length);

            Scene.Resolve<Pause>().Fire(false);
            // Once the pause ends, the bite finishes within 12 s.
            host.Wait(12);
            Assert.Equal(pieces - 1, Object.FindObjectsOfType<ConstructionInstance>().Length);
        }

        [Fact]
        public void AKilledSharkBecomesLootThatGoesToTheBackpack()
        {
            var host = Start();
            var shark = Enemy<ManagerEnemyShark>();
            var body = shark.GetObject;
            var statistics = new List<string>();
            Scene.Resolve<Statistics.Signals.StatisticsInc>().Listen(statistics.Add);
            var backpack = Scene.ResolveId<Containers.IStorage>("backpack");
            var items = backpack.Cells.Sum(c => c.Thing == null ? 0 : c.Quantity);

            // The 150 damage kills the shark, and DoDamage returns true.
            Assert.True(Scene.Resolve<DamageSystem.DamageManager>().DoDamage(body, 150));
            host.Wait(3);
            Assert.Equal(LayerMask.NameToLayer("DropContainer"), body.layer);
            // The dead body is still a registered manager while it waits as loot.
            Assert.Single(Scene.Resolve<EnemyFabric>().GetManagers());

            // The pickup signal opens the body's container, and _onTakeAll moves its contents to
            // the backpack.
            Scene.Resolve<Installers.OnPickupDropContainer>().Fire(body.GetComponent<DropContainers.DropContainerComponent>());
            host.Wait(0.5f);
            host.Click("_onTakeAll");
            host.Wait(0.5f);

            // Emptying the body removes its manager, and the kill is counted.
            Assert.Empty(Scene.Resolve<EnemyFabric>().GetManagers());
            Assert.Contains("player.enemyKills", statistics);
            Assert.True(backpack.Cells.Sum(c => c.Thing == null ? 0 : c.Quantity) > items);
        }

        [Fact]
        public void ASharkHurtWhileBitingSailsAwayAndTheRaftStaysWhole()
        {
            var host = Start();
            var shark = Enemy<ManagerEnemyShark>();
            var attacked = new List<bool>();
            Scene.Resolve<SharkAttacked>().Listen(attacked.Add);
            var statistics = new List<string>();
            Scene.Resolve<Statistics.Signals.StatisticsInc>().Listen(statistics.Add);
            var pieces = Object.FindObjectsOfType<ConstructionInstance>().Length;
            Scene.Resolve<EnemyActionDone>().Fire(shark.GetUid, TypeEndAction.Done);
            host.Wait(5);

            // At 15 damage the shark keeps biting.
            Scene.Resolve<DamageSystem.DamageManager>().DoDamage(shark.GetObject, 15);
            host.Wait(1);
            Assert.Equal(new[] { true }, attacked);
            // The further 10 make it sail away: the attack ends, Shark.SailAway is counted, and no
            // piece is lost.
            Scene.Resolve<DamageSystem.DamageManager>().DoDamage(shark.GetObject, 10);
            host.Wait(12);

            Assert.Equal(new[] { true, false }, attacked);
            Assert.Contains("Shark.SailAway", statistics);
            Assert.Equal(pieces, Object.FindObjectsOfType<ConstructionInstance>().Length);
        }

        [Fact]
        public void ABitingSharkHasARedMarkerThatTurnsThePlayerToItsHealthBar()
        {
            var host = Start();
            var shark = Enemy<ManagerEnemyShark>();
            // Counts the markers already on screen before the bite, to compare at the end.
            var markers = host.ScreenLines().Count(l => l.EndsWith("_hudMarker(Clone)/_marker(Clone)"));
            Scene.Resolve<EnemyActionDone>().Fire(shark.GetUid, TypeEndAction.Done);
            host.Wait(5);
            Assert.Contains(host.ScreenLines(), l => l.EndsWith("_hudMarker(Clone)/_marker(Clone)"));
            Assert.Contains(host.ScreenLines(), l => l.EndsWith("_staticEnsPanel(Clone)/_icon"));

            Scene.Resolve<DamageSystem.DamageManager>().DoDamage(shark.GetObject, 10);
            host.Wait(0.5f);
            // Hurting the shark alone does not bring up its health bar.
            Assert.DoesNotContain(host.ScreenLines(), l => l.Contains("_healthBarPrefab(Clone)"));
            // Tapping the marker turns the player to the shark and brings up its health bar.
            host.Click("_marker(Clone)");
            host.Wait(1);
            Assert.Contains(host.ScreenLines(), l => l.EndsWith("_healthBar(Clone)/_healthBarPrefab(Clone)/_slider/Fill"));
            // The slider reads 0.9, which is 100 HP less 10 damage, divided by 100, checked to
            // three places.
            Assert.Equal(0.9f, Object.FindObjectOfType<DamageSystem.HealthBar.UIHealthBarPanel>().GetComponentInChildren<UnityEngine.UI.Slider>().value, 3);

            Scene.Resolve<DamageSystem.DamageManager>().DoDamage(shark.GetObject, 100);
            host.Wait(3);
            Assert.DoesNotContain(host.ScreenLines(), l => l.Contains("_healthBarPrefab(Clone)") || l.Contains("_staticEnsPanel"));
            // Once the shark is dead its health bar and panel are gone, and the marker count is no
            // more than before the bite.
            Assert.True(host.ScreenLines().Count(l => l.EndsWith("_hudMarker(Clone)/_marker(Clone)")) <= markers);
        }

        [Fact]
        public void AnIslandCrabWandersUntilHitThenChasesAndBitesAndDiesIntoLoot()
        {
            var host = Start();
            var bites = new List<string>();
            Scene.Resolve<Damage>().Listen((who, damage) => bites.Add(who));
            var experience = new List<int>();
            Scene.Resolve<AddExpirience>().Listen(experience.Add);
            // The crab is spawned 4 m out along x, near the player but not within biting reach.
            Scene.Resolve<Survival.Ai.EnemySpawingManagerForIsland>().CreateCrab(new Vector3(4, 0, 1));
            var crab = Enemy<Survival.Ai.Crab.CrabManager>();
            host.Wait(3);
            // For 3 s the crab wanders without biting.
            Assert.Empty(bites);

            // A 5-damage hit makes it chase and bite, and it moves in to below x = 3.
            Scene.Resolve<DamageSystem.DamageManager>().DoDamage(crab.GetObject, 5);
            host.Wait(4);
            Assert.Contains("Crab", bites);
            Assert.True(crab.GetObject.transform.position.x < 3);

            // The next 25 damage kill it; it turns to loot and gives 5 experience once.
            Scene.Resolve<DamageSystem.DamageManager>().DoDamage(crab.GetObject, 25);
            host.Wait(2);
            Assert.Equal(LayerMask.NameToLayer("DropContainer"), crab.GetObject.layer);
            Assert.Equal(new[] { 5 }, experience);
        }

        [Fact]
        public void OnAnIslandATapOnACrabWithTheSpearInHandStrikesItUntilItDies()
        {
            var host = Start();
            var experience = new List<int>();
            Scene.Resolve<AddExpirience>().Listen(experience.Add);
            var backpack = Scene.ResolveId<Containers.IStorage>("backpack");
            // The spear goes into the first empty backpack cell.
            backpack.Cells.First(c => c.Thing == null).Put(Scene.Resolve<Things.Models.Items>().Get(new Things.Models.ThingType("Spear")), 1);
            host.Click("_backpackButton");
            host.Wait(0.5f);
            // Dragging the spear onto the hook in the backpack panel puts the spear in hand.
            host.DragOnto("[Spear]", "[Hook]");
            host.Click("_backpack(Clone)/_close");
            host.Wait(0.5f);
            // The player is moved to island (1, 1) before the crab is spawned.
            Scene.Resolve<Survival.GlobalMap.PlayerPositionManager>().VisitIsland(new Survival.Islands.Data.Index(1, 1));
            Scene.Resolve<Survival.Ai.EnemySpawingManagerForIsland>().CreateCrab(new Vector3(4, 0, 1));
            var crab = Enemy<Survival.Ai.Crab.CrabManager>();
            // The player turns to the crab over 0.1 s, so taps on it land with the spear.
            Scene.Resolve<PlayerLookAt>().Fire(crab.GetObject.transform.position, 0.1f);
            host.Wait(0.3f);

            // Taps the crab up to four times and stops as soon as experience arrives. Each round
            // passes game time with host.Wait and real time with Thread.Sleep.
            for (var i = 0; i < 4 && experience.Count == 0; i++)
            {
                host.Click("Crab");
                host.Wait(1);
                System.Threading.Thread.Sleep(600);
            }

            Assert.Equal(new[] { 5 }, experience);
            Assert.Equal(LayerMask.NameToLayer("DropContainer"), crab.GetObject.layer);
        }

        [Fact]
        public void AnIslandSpiderDetectsThePlayerComesAndBites()
        {
            var host = Start();
            var bites = new List<string>();
            Scene.Resolve<Damage>().Listen((who, damage) => bites.Add(who));
            var place = new GameObject("place").transform;
            place.position = new Vector3(-3, 0, 1);
            // The spider is spawned at (-3, 0, 1) and has to detect the player and close in before
            // it can bite.
            var spider = Scene.Resolve<Survival.Ai.EnemySpawingManagerForIsland>().Spawn(new Survival.Ai.Enemy.Models.EnemyIndex("Spider", 1), place);
            host.Wait(3);

            Assert.Contains("Spider", bites);
            // Within 3 s it has bitten and moved past x = -1 toward the player.
            Assert.True(spider.GetObject.transform.position.x > -1);

            // After RemoveAllEnemies only one manager is left registered.
            Scene.Resolve<Survival.Ai.EnemySpawingManagerForIsland>().RemoveAllEnemies();
            host.Wait(0.5f);
            Assert.Single(Scene.Resolve<EnemyFabric>().GetManagers());
        }

        [Fact]
        public void TheTutorialZombieDriftsUpOnARaftJumpsSwimsAttacksAndDiesIntoLoot()
        {
            var host = Start();
            var messages = new List<string>();
            Scene.Resolve<EventMessage>().Listen((uid, type) => messages.Add(uid + " " + type));
            var bites = new List<string>();
            Scene.Resolve<Damage>().Listen((who, damage) => bites.Add(who));
            var experience = new List<int>();
            Scene.Resolve<AddExpirience>().Listen(experience.Add);

            // The tutorial's zombie quest sends the zombie's raft.
            Scene.Resolve<Quests.Signals.QuestSignals>().Awake.Fire("Quest6");
            host.Wait(0.1f);
            // The zombie is taken as the only manager that is not the shark.
            var zombie = Scene.Resolve<EnemyFabric>().GetManagers().Values.Single(e => !(e is ManagerEnemyShark));
            host.Wait(6);
            Assert.Equal(new[] { "Tutorial06.02 Start" }, messages);
            // At 6 s the first tutorial message has come, and the zombie is still out beyond z =
            // 8.9 on its raft.
            Assert.True(zombie.GetObject.transform.position.z > 8.9f);

            host.Wait(7);
            Assert.Contains("Tutorial06.03 Start", messages);
            Assert.Contains("Zombie", bites);
            // Seven seconds later it has swum in, bitten, and come closer than z = 5.
            Assert.True(zombie.GetObject.transform.position.z < 5);

            // The quest's spear in hand: a tap on the zombie's marker turns the player to it, the action button strikes.
            var hand = Scene.ResolveId<Containers.IStorage>("belt").Cells[0];
            // The quest has put exactly one spear in the backpack; it is moved into the hand cell.
            var spear = Scene.ResolveId<Containers.IStorage>("backpack").Cells.Single(c => c.Thing != null && c.Thing.Uid.Uid == "Spear");
            hand.Reset();
            hand.Put(spear.Thing, 1);
            // The marker tap turns the player to the zombie before the strikes.
            host.Click("_hudMarker(Clone)/_marker(Clone)/_sprite [Zombie]");
            // Strikes up to four times and stops once experience is given.
            for (var i = 0; i < 4 && experience.Count == 0; i++)
            {
                host.Click("ActionButton");
                System.Threading.Thread.Sleep(600);
                host.Wait(1);
            }

            host.Wait(2);
            Assert.Contains("Tutorial06.04 Start", messages);
            // The zombie gives 15 experience once, and its body becomes loot.
            Assert.Equal(new[] { 15 }, experience);
            Assert.Equal(LayerMask.NameToLayer("DropContainer"), zombie.GetObject.layer);

            Assert.Single(Object.FindObjectsOfType<Survival.Ai.Vehicles.VehicleMove>());
            host.Wait(25);
            // The zombie's raft sails on and is gone within 25 s.
            Assert.Empty(Object.FindObjectsOfType<Survival.Ai.Vehicles.VehicleMove>());
        }

        [Fact]
        public void AnEnemyRaftSailsItsPathWithItsPassengerStopsForAPauseAndIsGoneAtItsEnd()
        {
            var host = Start();
            var points = new List<int>();
            // Records each path point index the vehicle reaches, in order.
            Scene.Resolve<VehicleArrivedToPoint>().Listen((vehicle, point) => points.Add(point));
            var zombie = Raft("BigRaft", "ZombieSwimmerOnRaft");
            host.Wait(3);
            var raft = Object.FindObjectOfType<Survival.Ai.Vehicles.VehicleMove>().transform;
            // The passenger rides along, staying within 0.01 of 0.2 above the raft.
            Assert.True(Vector3.Distance(raft.position + new Vector3(0, 0.2f, 0), zombie.GetObject.transform.position) < 0.01f);
            Assert.Empty(points);

            Scene.Resolve<Pause>().Fire(true);
            var stopped = raft.position;
            host.Wait(2);
            // While paused the raft does not move at all.
            Assert.Equal(stopped, raft.position);
            Scene.Resolve<Pause>().Fire(false);
            host.Wait(4);
            Assert.Equal(new[] { 1 }, points);

            host.Wait(25);
            // The raft reaches all seven points in order and is then removed, but the passenger's
            // object stays in the scene.
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7 }, points);
            Assert.Null(Object.FindObjectOfType<Survival.Ai.Vehicles.VehicleMove>());
            Assert.NotNull(zombie.GetObject);
        }

        [Fact]
        public void AZombieSwimmerJumpsOffARaidRaftAndEatsAFloorPieceOfTheRaft()
        {
            var host = Start();
            var pieces = Object.FindObjectsOfType<ConstructionInstance>().Length;
            var zombie = Raft("BigRaft", "ZombieSwimmerOnRaft");
            host.Wait(10);
            // At 10 s the swimmer is still aboard and the raft is whole.
            Assert.Equal(pieces, Object.FindObjectsOfType<ConstructionInstance>().Length);
            var raft = Object.FindObjectOfType<Survival.Ai.Vehicles.VehicleMove>().transform;
            Assert.True(Vector3.Distance(raft.position + new Vector3(0, 0.2f, 0), zombie.GetObject.transform.position) < 0.01f);

            host.Wait(20);
            // By 30 s it has left the raft and eaten at least one floor piece.
            Assert.True(Vector3.Distance(raft.position + new Vector3(0, 0.2f, 0), zombie.GetObject.transform.position) > 0.5f);
            Assert.True(Object.FindObjectsOfType<ConstructionInstance>().Length < pieces);
        }

        // Left alone (the player away from the raft), a swimmer goes from piece to piece: each stop is within its bite.
        [Fact]
        public void AZombieSwimmerLeftAloneEatsOnePieceOfTheRaftAfterAnother()
        {
            var host = Start();
            var pieces = Object.FindObjectsOfType<ConstructionInstance>().Length;
            // The player is moved away to (-20, 0, -20), so the swimmer is left alone.
            GameObject.Find("Player").transform.position = new Vector3(-20, 0, -20);
            Raft("BigRaft", "ZombieSwimmerOnRaft");
            host.Wait(60);

            // In 60 s it eats at least five pieces.
            Assert.True(Object.FindObjectsOfType<ConstructionInstance>().Length <= pieces - 5);
        }

        // A swimmer struck to death and struck again stays a loot body and gives its experience once.
        [Fact]
        public void AZombieSwimmerStruckAgainAfterItDiesStaysDeadAndGivesItsExperienceOnce()
        {
            var host = Start();
            var experience = new List<int>();
            Scene.Resolve<AddExpirience>().Listen(experience.Add);
            var zombie = Raft("BigRaft", "ZombieSwimmerOnRaft");
            host.Wait(20);

            var damage = Scene.Resolve<DamageSystem.DamageManager>();
            // The first 60 damage kill it; the two later hits of 20 land on the dead body.
            damage.DoDamage(zombie.GetObject, 60);
            host.Wait(0.5f);
            damage.DoDamage(zombie.GetObject, 20);
            damage.DoDamage(zombie.GetObject, 20);
            host.Wait(5);

            // Experience arrives once, 20, despite the later hits.
            Assert.Equal(new[] { 20 }, experience);
            Assert.Equal(LayerMask.NameToLayer("DropContainer"), zombie.GetObject.layer);
        }

        [Fact]
        public void AZombieCommandoSwimsFromARaidRaftClimbsAboardAttacksAndDiesIntoLoot()
        {
            var host = Start();
            var bites = new List<string>();
            Scene.Resolve<Damage>().Listen((who, damage) => bites.Add(who));
            var experience = new List<int>();
            Scene.Resolve<AddExpirience>().Listen(experience.Add);
            var zombie = Raft("BigRaft", "ZombieCommandoOnRaft");
            // For the first 10 s the commando does no damage.
            host.Wait(10);
            Assert.Empty(bites);

            // Waits up to 30 more seconds, a second at a time, until the commando's first bite.
            for (var i = 0; i < 30 && !bites.Contains("Zombie"); i++)
            {
                host.Wait(1);
            }

            Assert.Contains("Zombie", bites);
            // It has climbed aboard, above y = 0, and is within 2.5 m of the player across x and
            // z.
            Assert.True(zombie.GetObject.transform.position.y > 0);
            var player = GameObject.Find("Player").transform.position;
            Assert.True(new Vector2(zombie.GetObject.transform.position.x - player.x, zombie.GetObject.transform.position.z - player.z).magnitude < 2.5f);

            Scene.Resolve<DamageSystem.DamageManager>().DoDamage(zombie.GetObject, 80);
            host.Wait(3);
            // 80 damage kills it for 25 experience.
            Assert.Equal(new[] { 25 }, experience);
            Assert.Equal(LayerMask.NameToLayer("DropContainer"), zombie.GetObject.layer);
        }

        [Fact]
        public void AnIslandZombieSoldierWaitsUntilItSeesThePlayerThenChasesAttacksAndDiesIntoLoot()
        {
            var host = Start();
            var bites = new List<string>();
            Scene.Resolve<Damage>().Listen((who, damage) => bites.Add(who));
            var experience = new List<int>();
            Scene.Resolve<AddExpirience>().Listen(experience.Add);
            var island = Scene.Resolve<Survival.Ai.EnemySpawingManagerForIsland>();
            var place = new GameObject("place").transform;
            place.position = new Vector3(30, 0, 1);
            // The far soldier at x = 30 must not see the player, while the near one at x = 6 must.
            var far = island.Spawn(new Survival.Ai.Enemy.Models.EnemyIndex("ZombieSoldier", 1), place);
            place.position = new Vector3(6, 0, 1);
            var near = island.Spawn(new Survival.Ai.Enemy.Models.EnemyIndex("ZombieSoldier", 1), place);
            // It runs at its full speed of 2 m/s, not pulled down into a crawl by its gravity.
            host.Wait(1.5f);
            Assert.True(near.GetObject.transform.position.x < 4);
            host.Wait(6.5f);

            // The far soldier has not moved, to within two decimal places.
            Assert.Equal(30, far.GetObject.transform.position.x, 2);
            Assert.True(near.GetObject.transform.position.x < 4);
            Assert.Contains("Spider", bites);

            // The hit is followed by game time and real time together before the experience is
            // checked.
            Scene.Resolve<DamageSystem.DamageManager>().DoDamage(near.GetObject, 70);
            host.Wait(0.5f);
            System.Threading.Thread.Sleep(900);
            host.Wait(0.5f);
            // The near soldier dies for 20 experience and becomes loot.
            Assert.Equal(new[] { 20 }, experience);
            Assert.Equal(LayerMask.NameToLayer("DropContainer"), near.GetObject.layer);
        }

        [Fact]
        public void AnIslandSpittingSpiderKeepsItsRangeAndSpitsAtThePlayer()
        {
            var host = Start();
            var bites = new List<string>();
            Scene.Resolve<Damage>().Listen((who, damage) => bites.Add(who));
            var place = new GameObject("place").transform;
            // The spider starts 7 m out along z.
            place.position = new Vector3(1, 0, 7);
            var spider = Scene.Resolve<Survival.Ai.EnemySpawingManagerForIsland>().Spawn(new Survival.Ai.Enemy.Models.EnemyIndex("SpittingSpider", 1), place);
            host.Wait(5);

            Assert.Contains("SpittingSpider", bites);
            // It hits the player but keeps its distance, staying beyond z = 6.
            Assert.True(spider.GetObject.transform.position.z > 6);
        }

        // The bow in the hand (the belt's first cell) and arrows in the backpack.
        private static void TakeBow(GameHost host, int arrows)
        {
            var items = Scene.Resolve<Things.Models.Items>();
            var backpack = Scene.ResolveId<Containers.IStorage>("backpack");
            // The bow fills the first empty cell, so the next First call finds another empty cell
            // for the arrows.
            backpack.Cells.First(c => c.Thing == null).Put(items.Get(new Things.Models.ThingType("Bow")), 1);
            backpack.Cells.First(c => c.Thing == null).Put(items.Get(new Things.Models.ThingType("Arrow")), arrows);
            host.Click("_backpackButton");
            host.Wait(0.5f);
            // Dragging the bow onto the hook puts the bow in hand.
            host.DragOnto("[Bow]", "[Hook]");
            host.Click("_backpack(Clone)/_close");
            host.Wait(0.5f);
        }

        [Fact]
        public void TheBowInTheHandShootsAnArrowFromTheBackpack()
        {
            var host = Start();
            TakeBow(host, 2);
            // The action button shows the arrows in the backpack as ammo.
            Assert.Contains(host.ScreenLines(), l => l.EndsWith("/ActionButton/_ammo: 2"));

            host.Click("ActionButton");
            host.Wait(1);

            // One shot takes one arrow from the backpack.
            Assert.Equal(1, Scene.ResolveId<Containers.Controllers.StackContainer>("Backpack").Count("Arrow"));
            Assert.Contains(host.ScreenLines(), l => l.EndsWith("/ActionButton/_ammo: 1"));
            var arrow = GameObject.Find("Ammo").transform.GetChild(0);
            // The arrow has flown more than 5 m from the camera within a second.
            Assert.True(Vector3.Distance(arrow.position, Camera.main.transform.position) > 5);
        }

        // Past the tutorial the shark circles some 9 m out, beyond the spear: a tap on it turns the player to it,
        // the action button shoots, and its body is then loot that a tap opens.
        [Fact]
        public void ArrowsShotFromTheRaftKillTheCirclingSharkIntoLoot()
        {
            var dir = System.IO.Directory.CreateTempSubdirectory("raft").FullName;
            // The prepared save starts Quest12, so this player is past the tutorial.
            System.IO.File.WriteAllText(System.IO.Path.Combine(dir, Acme.Cloud.DataService.FileDataService.FileName), "{ \"save.started.event.quests\": { \"Quests\": [\"Quest12\"] } }");
            SaveGameManager.SandboxEnabled = false;
            var host = TestGame.Start("Game", dir);
            host.Wait(3);
            TakeBow(host, 6);
            var shark = Enemy<ManagerEnemyShark>();
            // The player turns to the shark before aiming.
            Scene.Resolve<PlayerLookAt>().Fire(shark.GetObject.transform.position, 0.1f);
            host.Wait(0.3f);

            // Four arrows of 25 against its 100 HP.
            for (var i = 0; i < 4; i++)
            {
                // Each round taps the shark to aim, shoots, and waits in both game and real time.
                host.Click("Shark");
                host.Wait(0.2f);
                host.Click("ActionButton");
                host.Wait(1.5f);
                System.Threading.Thread.Sleep(1000);
            }

            host.Wait(3);
            Assert.Equal(LayerMask.NameToLayer("DropContainer"), shark.GetObject.layer);
            // Four shots leave 2 of the 6 arrows.
            Assert.Equal(2, Scene.ResolveId<Containers.Controllers.StackContainer>("Backpack").Count("Arrow"));
            // A tap on the dead shark opens its loot, with the take-all button on screen.
            host.Click("Shark");
            host.Wait(0.5f);
            Assert.Contains(host.ScreenLines(), l => l.EndsWith("_dropContainer(Clone)/_onTakeAll"));

            // A new player again, so that the finished tutorial (a static) does not reach the next tests.
            TestGame.StartGame(3);
        }
    }
}
