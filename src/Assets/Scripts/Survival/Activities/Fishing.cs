/*
 * Fishing rod that doubles as a melee weapon: during a shark attack or while the player is on an
 * island, Act goes to the base Hit. Otherwise a press casts through the arms with
 * FishingDrawer.Drop, and the drawer reports a landing (OnCollide) or a miss (OnMiss). Once the
 * bobber has landed, further presses go to the bobber. The bobber's click event ends the attempt
 * in Take, which awards prizes on success. Swimming, misses and Disable all return the state to
 * None.
 */
using Acme.Gui.Signals;
using Containers.Controllers;
using DamageSystem;
using DropContainers.Resource;
using Installers;
using Other;
using Statistics.Signals;
using Survival.Drawers;
using Survival.Islands.Data;
using Survival.Models;
using Survival.Signals;
using Survival.Weapon.Models;
using Survival.Windows;
using Survival.Windows.Panels;
using Things.Enums;
using Things.Models;
using Zenject;
using AddItem = Survival.Signals.AddItem;

namespace Survival.Activities
{
    public class Fishing : Weapon
    {
        /// <summary>
        /// None is idle, Action means a cast is under way, and Collide means the bobber has landed
        /// and presses go to the bobber.
        /// </summary>
        private enum State
        {
            None,
            Action,
            Collide
        }

        private State _state;
        private float timer;
        private readonly FishingDrawer _fishing;
        private readonly StackContainer _container;
        private readonly ArmsDrawer _arms;
        private readonly Swimming _onSwimming;
        private readonly HudFishingBobber _bobber;
        private readonly EventMessage _eventMessage;
        private readonly AddItem _addItem;
        private readonly DropContainers.Resource.DropContainers _dropContainers;
        private readonly StackContainer _belt;
        private readonly StatisticsInc _statisticsInc;

        private bool _isSwim;
        private bool _defence;
        private bool _isPlayerOnIsland;

        public Fishing(
            FishingDrawer fishing, StackContainer container, ArmsDrawer arms,
            Swimming onSwimming,
            ArmsData armsData, AudioPlayer audioPlayer, HudFishingBobber bobber,
            EventMessage eventMessage, StatisticsInc statisticsInc, AddItem addItem,
            DropContainers.Resource.DropContainers dropContainers, WeaponModels weaponModels,
           DamageManager damageManager,
            Acme.Utils.GameTimer gameTimer, EndGameTimer endGameTimer,
            SharkAttacked sharkAttacked, PlayerOnIsland playerOnIsland,
            [Inject(Id = "Belt")] StackContainer belt
        )
            : base(
                armsData, audioPlayer, weaponModels, damageManager, arms,
                gameTimer, endGameTimer, belt)
        {
            _fishing = fishing;
            _container = container;
            _arms = arms;
            _onSwimming = onSwimming;
            _bobber = bobber;
            _eventMessage = eventMessage;
            _addItem = addItem;
            _dropContainers = dropContainers;
            _belt = belt;
            _statisticsInc = statisticsInc;

            // The bobber drives the end of an attempt: OnClickAction delivers the outcome, and
            // OnCatchAction reports whether catching is ongoing.
            _bobber.OnClickAction += Take;
            _bobber.OnCatchAction += Catch;

            _onSwimming.Listen(OnSwimming);
            
            sharkAttacked.Listen(OnDefence);
            
            playerOnIsland.Listen(OnPlayerOnIsland);
        }
        
        public override ThingUse Type => ThingUse.FishingRod;

        /// <summary>
        /// Any swim change, entering or leaving water, cancels the current attempt.
        /// </summary>
        private void OnSwimming(bool isSwim)
        {
            _isSwim = isSwim;
            _state = State.None;
            _arms.Disable();
            _fishing.Disable();
            _isUse = false;
        }

        /// <summary>
        /// Resets base weapon state, then clears the cast, hides the bobber and lowers the arms.
        /// </summary>
        public override void Disable()
        {
            base.Disable();
            _state = State.None;
            _fishing?.Disable();
            if (_bobber != null)
                _bobber.Deactivate();
            _arms.Disable();
            _isUse = false;
        }

        public override void Act(Item item = null)
        {
            if (_isSwim)
                return;

            if (IsWeapon())
            {
                Hit(item);
                return;
            }
            
            // The used item's uid is kept in _useItem for the UseItem call that closes each
            // attempt in Take.
            if (item != null)
                _useItem = item.Uid.Uid;
            Press();
        }

        private void Press()
        {
            if (_isSwim)
                return;

            _isUse = true;
            // Collide and miss handlers are registered again on every press.
            _fishing.Listen(OnCollide, OnMiss);
            switch (_state)
            {
                // None and Action both start a new cast; a press while the bobber has landed is
                // forwarded to it instead.
                case State.None:
                case State.Action:
                    _state = State.Action;
                    PlayRandomInAudio();
                    _arms.Use(Type, _fishing.Drop);
                    break;
                case State.Collide:
                    _bobber.Act();
                    break;
            }
        }

        private void Catch(bool cond) => _isUse = cond;
        
        /// <summary>
        /// State is reset before prizes are added, and UseItem runs whether or not the catch
        /// succeeded.
        /// </summary>
        private void Take(bool result)
        {
            _state = State.None;
            PlayRandomOutAudio();
            _fishing.Disable();
            if (result)
                SuccessFishing();
            
            _isUse = false;
            UseItem();
        }

        private void OnCollide()
        {
            _state = State.Collide;
            PlayRandomActionAudio();
            _bobber.OnFishing();
        }

        private void OnMiss()
        {
            _state = State.None;
            _fishing.Disable();
            // A miss shows a timed message keyed RodNotEnoughDistance.
            _eventMessage.Fire("RodNotEnoughDistance", EventMessageType.Timer);
            _isUse = false;
        }

        private void SuccessFishing()
        {
            // The fishCaught counter rises once per prize entry, not by quantity: two entries of
            // three fish each add 2.
            var prizes = _dropContainers.GetRandomPrizesFromContainer(DropContainers.TypeDropContainers.FishingTrophies);
            foreach (var item in prizes)
            {
                _addItem.Fire(item.Item, item.Quantity);
                _statisticsInc.Fire("player.fishCaught");
            }
        }

        /// <summary>
        /// Either condition switches Act from fishing to melee.
        /// </summary>
        private bool IsWeapon()
        {
            return _defence || _isPlayerOnIsland;
        }

        private void OnPlayerOnIsland(bool state, Index arg2)
        {
            _isPlayerOnIsland = state;
        }

        private void OnDefence(bool attacked)
        {
            _defence = attacked;
        }
    }
}
