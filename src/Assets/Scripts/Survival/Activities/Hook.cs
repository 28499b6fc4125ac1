/*
 * Hook tool that, like the fishing rod, becomes a melee weapon during a shark attack or on an
 * island. Otherwise Press starts one DoAction coroutine through UnityHelper, and _routine guards
 * against a second. The coroutine charges a throw until the drawer's press value reaches .99,
 * releases to drop the hook, and waits for the collision callback. It then reels in until the
 * value falls to .1 and takes whatever the hook carries into the pickables manager. Misses,
 * swimming and Disable go through DisableHook, which stops the coroutine and returns the state to
 * None.
 */
using Installers;
using System;
using System.Collections;
using Acme.Gui.Signals;
using Containers.Controllers;
using Construct.Replace;
using DamageSystem;
using Observer;
using Observer.Models;
using Other;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Drawers;
using Survival.Islands.Data;
using Survival.Models;
using Survival.Signals;
using Survival.Weapon.Models;
using Things.Enums;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Activities
{
    public class Hook : Weapon
    {
        /// <summary>
        /// States in throw order: None, Drop while charging, DropDone once thrown, Collide on
        /// landing, Pull and DoPull while reeling, and PullDone after taking.
        /// </summary>
        private enum State
        {
            None,
            Drop,
            DropDone,
            Collide,
            Pull,
            DoPull,
            PullDone
        }

        private State _state;
        private readonly HookDrawer _hook;
        private readonly PickablesManager _pickables;
        private readonly StatisticsAdd _statisticsAdd;
        private readonly UnityHelper _unityHelper;
        private readonly AudioPlayer _audioPlayer;

        private float _percent;
        private bool _isSwim;
        private Coroutine _routine;
        private bool _defence;
        private bool _isPlayerOnIsland;

        /// <summary>
        /// Shared ReplaceCondition value registered with the observer manager; Replace at coroutine
        /// start resets the charge to zero.
        /// </summary>
        private Observable<ReplaceCondition> _conditionObserver =
            new Observable<ReplaceCondition>("ReplaceCondition", true);

        public Hook(
            HookDrawer hook, PickablesManager pickables, ArmsDrawer arms,
            Swimming onSwimming, ArmsData armsData, AudioPlayer audioPlayer,
            StatisticsAdd statisticsAdd, UnityHelper unityHelper, DamageManager damageManager,
            SharkAttacked sharkAttacked,
            Acme.Utils.GameTimer gameTimer, ObserverManager observerManager, EndGameTimer endGameTimer,
            WeaponModels weaponModels, PlayerOnIsland playerOnIsland, [Inject(Id = "Belt")] StackContainer belt
        ) : base(
            armsData, audioPlayer, weaponModels, damageManager, arms,
            gameTimer, endGameTimer, belt
        )
        {
            _hook = hook;
            _pickables = pickables;
            _statisticsAdd = statisticsAdd;
            _unityHelper = unityHelper;

            observerManager.RegisterObservable(ref _conditionObserver);

            _hook.Listen(OnCollide, OnMissEvent);
            onSwimming.Listen(OnSwimming);
            
            sharkAttacked.Listen(OnDefence);
            
            playerOnIsland.Listen(OnPlayerOnIsland);
            
        }

        public override ThingUse Type => ThingUse.Hook;

        public override void Act(Item item = null)
        {
            if (_isSwim)
                return;
            // Presses are ignored while swimming or while the arms animation runs.
            if (ArmsDrawer.IsAnimate)
                return;
            
            if (IsWeapon())
            {
                Hit(item);
                return;
            }
            
            // Assignment inside the call: _useItem is set, and the same uid selects the audio.
            if (item != null)
                UpdateAudioData((_useItem = item.Uid.Uid));
            Press();
        }

        private void Press()
        {
            // Pressing after the throw while the hook object is inactive counts as a miss.
            if (_isUse && _state == State.DropDone &&
                _hook != null && _hook.gameObject != null && !_hook.gameObject.activeInHierarchy)
            {
                OnMiss();
                return;
            }

            if (_routine != null)
                return;
            _isUse = true;

            _routine = _unityHelper.StartRoutine(DoAction());
        }

        private IEnumerator DoAction()
        {
            // Without Replace, _percent continues from its previous value.
            if (_conditionObserver.Value == ReplaceCondition.Replace)
                _percent = 0;
            while (_percent < .99f)
            {
                if (_state == State.None)
                {
                    _state = State.Drop;
                    _hook.PressStart();
                }

                _percent = _hook.Press();
                yield return null;
            }

            Release();

            // Waits in DropDone until OnCollide sets Collide, then advances one state per frame,
            // Collide to Pull to DoPull, restarting the press each time.
            while (_state != State.DoPull)
            {
                if (_state == State.Collide)
                {
                    _state = State.Pull;
                    _hook.PressStart();
                }
                else if (_state == State.Pull)
                {
                    _state = State.DoPull;
                    _hook.PressStart();
                }

                yield return null;
            }

            // With _percent above zero, this Release pauses the press and falls back to Pull,
            // which the next loop turns into DoPull again.
            Release();
            yield return null;

            while (_percent > .1f)
            {
                if (_state == State.Pull)
                {
                    _state = State.DoPull;
                    _hook.PressStart();
                }

                _percent = _hook.Press();
                // Reeling completes at .1 or below: items are taken, DisableHook stops this
                // routine and clears _routine, and Release from PullDone ends the use.
                if (_state == State.DoPull && _percent <= .1f)
                {
                    Take();
                    PlayRandomOutAudio();
                    DisableHook();
                    _state = State.PullDone;
                    Release();
                }

                yield return null;
            }

            _routine = null;
        }

        /// <summary>
        /// Each taken id goes to the pickables with analytics and adds 1 to
        /// container.collected.any, so three ids add 3.
        /// </summary>
        private void Take()
        {
            var take = _hook.Take();
            if (take.Length == 0)
                return;

            foreach (var id in take)
            {
                _pickables.TakeWithAnalytics(id, true);
                _statisticsAdd.Fire("container.collected.any", 1);
            }
        }

        private void OnCollide(double distance)
        {
            _state = State.Collide;
            PlayRandomActionAudio();
            // The landing distance is recorded as a statistic.
            _statisticsAdd.Fire("hook.dropDistance", distance);
        }

        private void OnMissEvent() => OnMiss();

        private void OnMiss()
        {
            DisableHook();
            // The hook's contents are taken and discarded here, so a miss credits nothing.
            _hook.Take();
            _percent = 0;
        }

        public override void Disable()
        {
            base.Disable();
            OnMiss();
            _isUse = false;
        }

        /// <summary>
        /// Only entering the water resets the hook; leaving does nothing.
        /// </summary>
        private void OnSwimming(bool isSwim)
        {
            _isSwim = isSwim;
            if (_isSwim)
                HookDefault();
        }

        private void HookDefault()
        {
            _hook.Take();
            _hook.HookDefaulState();
            DisableHook();
            _percent = 0;
        }

        /// <summary>
        /// Stops the coroutine first so it cannot advance the state after the reset below.
        /// </summary>
        private void DisableHook()
        {
            if (_routine != null)
            {
                _unityHelper.StopRoutine(_routine);
                _routine = null;
            }

            _arms.Disable();
            _hook.StopPress();
            _state = State.None;
            _isUse = false;
        }

        private void Release()
        {
            if (_state == State.None)
                return;
            if (_state == State.Drop)
            {
                PlayRandomInAudio();
                // The drop happens in the arms callback; if Use returns false, the throw is
                // treated as a miss.
                if (!_arms.Use(Type, () =>
                {
                    _hook.Drop();
                    _state = State.DropDone;
                }))
                {
                    OnMiss();
                }
            }
            else if (_state == State.DoPull)
            {
                if (_percent > 0)
                {
                    _hook.StopPress();
                    _state = State.Pull;
                }
            }
            else if (_state == State.PullDone)
            {
                if (_percent <= .1f)
                {
                    _state = State.None;
                    _isUse = false;
                    _hook.StopPress();
                }
            }
        }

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
