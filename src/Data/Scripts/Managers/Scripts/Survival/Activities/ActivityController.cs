/*
 * Drives the action buttons over a storage: each of the first N cells maps to an activity chosen
 * by its thing's use type, and the current button's arms are drawn. Non-thing activities are split
 * out at Init, ordered by priority, and the first whose Check passes takes over slot 0 on each
 * refresh. PressButton switches the active slot and acts with the cell's thing, while non-thing
 * actions are gated to one use until Step sees the arms animation finish. Getters expose icons,
 * use flags, ammo and durability.
 */
using System;
using UnityEngine;
using Survival.Interfaces;
using System.Collections.Generic;
using Containers;
using Spreadsheets.Stepables;
using Survival.Drawers;
using Things.Enums;

namespace Survival.Activities
{
   
    public class ActivityController : IStepable

    {

        private readonly List<IActivity> _activities;
        private readonly ArmsDrawer _armsDrawer;
        
        
        private IStorage _storage;
        /// <summary>
        /// Number of storage cells mirrored as buttons; the slot arrays are sized to it.
        /// </summary>
        private int _amountActivity;
        private IActivity[] _activeActivities;
        private List<IActivityNonThing> _activityNonThings;
        private string[] _icons;
        private bool _isDisable;
        private int _currentActiveButton;
        private string _lastItem;
        private float _pauseForNonThing;
        /// <summary>
        /// Gate for non-thing actions: cleared when one fires, set again by RefreshPauseForNonThing
        /// once the arms stop animating.
        /// </summary>
        private bool _nonThingCanUse;
        /// <summary>
        /// _lastCheck records whether a non-thing activity held slot 0 on the previous refresh and
        /// _lastPress whether it was pressed; together they hide the arms when that activity stops
        /// applying after use.
        /// </summary>
        private bool _lastCheck;
        private bool _lastPress;

        public ActivityController(
            List<IActivity> activities,
            ArmsDrawer armsDrawer
            )
        {
            _activities = activities;
            _armsDrawer = armsDrawer;
        }

        /// <summary>
        /// Must run before any other call, since the slot arrays are created here; the storage
        /// needs at least amountButtons cells. Extracting non-thing activities also removes them
        /// from the shared activity list.
        /// </summary>
        public void Init(int amountButtons, IStorage storage)
        {
            _storage = storage;
           
            _amountActivity = amountButtons;
            _activeActivities = new IActivity[amountButtons];
            _icons = new string[amountButtons];
            _activityNonThings = GetAllNonThing();
            
            Activate(true);
        }

        public void Activate(bool active)
        {
            _isDisable = !active;
            if (active)
            {
                RefreshActivities();
            }
            else
            {
                // Each slot's activity is disabled and replaced by what Get returns for
                // ThingUse.None, which may be a weapon fallback or null.
                for (int i = 0; i < _activeActivities.Length; ++i)
                {
                    if (_activeActivities[i] != null)
                    {
                        _activeActivities[i].Disable();
                    }
                    
                    _activeActivities[i] = Get(ThingUse.None);
                }
            }
        }
        

        /// <summary>
        /// Rebuilds slot activities and icons from storage on each call; empty cells get null and
        /// an empty icon.
        /// </summary>
        private void RefreshActivities()
        {
            if (_isDisable)
            {
                return;
            }
            
            int i;
            for (i = 0; i < _amountActivity; i++)
            {
                if (_storage.Cells[i].Thing != null)
                {
                    _activeActivities[i] = Get(_storage.Cells[i].Thing.Use);
                    _icons[i] = _storage.Cells[i].Thing.Icon;
                }
                else
                {
                    _activeActivities[i] = null;
                    _icons[i] = string.Empty;
                }
            }


            var nonThingActive = ActivateNonThing();
            // Arms are hidden once when a pressed non-thing activity stops passing its Check.
            if (_lastPress && _lastCheck && nonThingActive == null)
            {
                _lastPress = false;
                _armsDrawer.Disable();
            }

            _lastCheck = nonThingActive != null;
            
            // A non-thing activity overrides slot 0's thing and is stepped here; arms are drawn
            // only when none applies.
            if (nonThingActive != null)
            {
                _activeActivities[0] = nonThingActive;
                _icons[0] = nonThingActive.Icon;
                nonThingActive.Step();
            }
            else
            {
                DrawArms(_currentActiveButton);
            }
        }

        /// <summary>
        /// Returns the highest-priority non-thing activity whose Check passes, since the list is
        /// sorted descending; null if none passes.
        /// </summary>
        private IActivityNonThing ActivateNonThing()
        {
            foreach (var activity in _activityNonThings)
            {
                if (activity.Check())
                {
                    return activity;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns true only when a thing-based activity acted; empty slots, the disabled state and
        /// non-thing presses return false.
        /// </summary>
        public bool PressButton(int index)
        {
            Debug.Log("!!!PressButton!!!");

            if (_isDisable)
            {
                return false;
            }
            if (_activeActivities[index] != null)
            {
                // Switching slots disables the arms and the previous slot's activity before the
                // new index becomes current.
                if (index != _currentActiveButton)
                {
                    DisableArms();
                    
                    if (_activeActivities[_currentActiveButton] != null)
                    {
                        _activeActivities[_currentActiveButton].Disable();
                    }

                    _currentActiveButton = index;
                }

                // Refreshed after switching so slot 0 reflects any non-thing override before
                // acting.
                RefreshActivities();

                if (_activeActivities[_currentActiveButton] != null && 
                    _activeActivities[_currentActiveButton].Type != ThingUse.NonThing)
                {
                    _activeActivities[_currentActiveButton].Act(_storage.Cells[index].Thing);
                    return true;
                }

                // A non-thing activity acts once per gate opening; _lastPress lets a later refresh
                // hide the arms when it no longer applies.
                if (_nonThingCanUse)
                {
                    if (_activeActivities[_currentActiveButton] != null)
                    {
                        _activeActivities[_currentActiveButton].Act();
                    }
                    _nonThingCanUse = false;
                    _lastPress = true;
                }
                return false;
            }
            return false;
        }

        public string[] GetActiveIcons()
        {
            return _icons;
        }

        public bool[] GetUses()
        {
            var uses = new bool[_amountActivity];
            for (int i = 0; i < _amountActivity; i++)
            {
                if (_activeActivities[i] != null && _activeActivities[i].IsUse())
                {
                    uses[i] = true;
                }
            }

            return uses;
        }

        public bool IsBlinkingIcon()
        {
            return _activeActivities[0] != null && 
                   _activeActivities[0].Type == ThingUse.NonThing &&
                   _nonThingCanUse;
        }

        public int GetAmountAmmo()
        {
            // -1 means no ammo count: slot 0 is not a long-range weapon or its cell is empty.
            if (_activeActivities[0] is LongrangeWeapon activity)
            {
                var item = _storage.Cells[0].Thing;
                return item != null ? activity.GetAmountAmmo(item.Uid.Uid) : -1;
            }
            
            return -1;
        }

        public float GetDurability(int index)
        {
            // Slot 0 prefers the activity's own durability; other slots use the cell's percent, 0
            // for an empty cell, and a blinking slot 0 is forced to 0.
            if (index == 0 && _activeActivities[0] != null && 
                (_activeActivities[0] is IActivityWithDurability durability))
            {
                return durability.GetDurability();
            }
            var result = _storage.Cells[index].Thing == null ? 0 : _storage.Cells[index].DurabilityPercent;
            if (index == 0 && IsBlinkingIcon())
            {
                result = 0;
            }
            return result;
        }
        
        /// <summary>
        /// The first activity with a matching type wins; otherwise the last Weapon-type activity in
        /// the list is the fallback, or null if there is none.
        /// </summary>
        private IActivity Get(ThingUse type)
        {
            IActivity defaultAct = null;
            foreach (var activity in _activities)
            {
                if (activity.Type == type)
                {
                    return activity;
                }
                if (activity.Type == ThingUse.Weapon)
                {
                    defaultAct = activity;
                }
            }

            return defaultAct;
        }

        public bool IsPaused { get; private set; }
        
        /// <summary>
        /// Per-tick entry: refreshes the slots, then reopens the non-thing gate when the arms are
        /// idle.
        /// </summary>
        public void Step()
        {
            RefreshActivities();
            RefreshPauseForNonThing();
        }

        public void DrawArms(int index)
        {
            if (_activeActivities[index] == null)
            {
                _armsDrawer.Disable();
                return;
            }

            // Arms are reset when the drawn thing changes, then drawn on every call; the uid is
            // cached for the next comparison.
            if (_lastItem != _storage.Cells[index].Thing.Uid.ToString())
            {
                _armsDrawer.Disable();
            }
            _armsDrawer.Draw(_storage.Cells[index].Thing.Uid.ToString());
            _lastItem = _storage.Cells[index].Thing.Uid.ToString();
        }

        public void DisableArms()
        {
            if(_armsDrawer == null)
            {
                return;
            }

            _armsDrawer.Disable();
        }

        private List<IActivityNonThing> GetAllNonThing()
        {
            var list = new List<IActivityNonThing>();
            var arrayToRemove = new List<int>();
            for (int i = 0; i < _activities.Count; i++)
            {
                if (_activities[i].Type == ThingUse.NonThing)
                {
                    // The cast throws if a NonThing-typed activity does not implement
                    // IActivityNonThing.
                    var nonThing = (IActivityNonThing) _activities[i];
                    list.Add(nonThing);
                    arrayToRemove.Add(i);
                }
            }

            for (int i = 0; i < arrayToRemove.Count; i++)
            {
                // Indices shift left after each removal, so the count already removed is
                // subtracted: original indices 1 and 3 become RemoveAt(1) then RemoveAt(2).
                _activities.RemoveAt(arrayToRemove[i] - i);
            }
            
            // The negated comparison sorts by descending Priority.
            list.Sort((a, b) => 
                -a.Priority.CompareTo(b.Priority)
            );
            
            return list;
        }

        private void RefreshPauseForNonThing()
        {
            // The gate stays closed while the arms animation runs.
            if (ArmsDrawer.IsAnimate)
            {
                return;
            }
            
            if(!_nonThingCanUse)
            {
                _pauseForNonThing = 0f;
                _nonThingCanUse = true; 
            }
        }
    }
}
