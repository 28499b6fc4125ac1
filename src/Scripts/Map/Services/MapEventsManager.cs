/*
 * Keeps the per-location map events in the data service under one key. An event is generated on
 * first request from its location's settings, then started with a random duration, possibly
 * finished early, and removed when done. Each call to Save writes the event list, the seed counter
 * and the player data together. Reward picks use a System.Random seeded from a persisted,
 * incrementing counter, so successive picks start from different seeds.
 */
using System;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Survival.Controllers;
using Survival.Map.Model;
using Things.Models;
using UnityEngine;

namespace Survival.MapEvents
{
    public class MapEventsManager
    {
        private const string Path = "Map.Events";
        private int _seedValue;

        private readonly IDataService _dataService;
        private readonly LocationEventsSetting _eventsSetting;
        private readonly Items _itemsDb;
        private readonly EventsStarted _events;
        private readonly PlayerManager _playerManager;

        public MapEventsManager(IDataService dataService, LocationEventsSetting eventsSetting, Items itemsDB, PlayerManager playerManager)
        {
            _dataService = dataService;
            _eventsSetting = eventsSetting;
            _itemsDb = itemsDB;
            _playerManager = playerManager;
            // Falls back to an empty list when nothing is stored under the key.
            _events = _dataService.GetObject<EventsStarted>(Path) ?? new EventsStarted();
            _seedValue = _dataService.GetInt(Path + ".Seed");
        }

        /// <summary>
        /// Each read increments the counter and returns it, so two reads give two different seeds.
        /// The setter wraps int.MaxValue to 0.
        /// </summary>
        private int _seed
        {
            get { return ++_seedValue; }
            set { _seedValue = value == int.MaxValue ? 0 : value; }
        }
        
        private void Save()
        {
            _dataService.SetObject(Path, _events);
            _dataService.SetInt(Path + ".Seed", _seedValue);
            _playerManager.Save();
        }
        
        /// <summary>
        /// Deletes the stored list but leaves the seed key in place.
        /// </summary>
        public void Clear()
        {
            if (_events != null)
            {
                _events.List.Clear();
            }

            _dataService.Delete(Path);
        }

        public EventData GetEvent(string uid)
        {
            if (_events != null)
            {
                // SingleOrDefault throws if two events share a uid, so each uid must appear at
                // most once.
                var e = _events.List.SingleOrDefault(f => f.Uid == uid);

                if (e != null)
                {
                    return e;
                }
            }

            // An unknown uid creates and saves a new event, so the first GetEvent for a location
            // writes to storage.
            return GenerateEvent(uid);
        }

        public bool IsEventStarted()
        {
            return _events.List.Any(f => f.IsStart);
        }

        private EventData GenerateEvent(string uid)
        {
            EventSetting setting = _eventsSetting.Get(uid);

            if (setting == null)
            {
                return null;
            }

            var eventData = new EventData(uid);
            var uniqueItems = new System.Collections.Generic.List<string>();

            // Each reward is drawn with earlier picks excluded, so the three uids differ. The
            // setting's reward list needs at least three distinct uids for the loop in
            // GetRandomItem to finish.
            for (int i = 0; i < eventData.Rewards.Length; i++)
            {
                eventData.Rewards[i] = GetRandomItem(setting.Reward, uniqueItems);
                uniqueItems.Add(eventData.Rewards[i]);
            }

            int dublonPrice = 0;

            foreach (string item in eventData.Rewards)
            {
                // Each reward adds a roll from 5 to 10. For example, rolls of 5, 8 and 10 sum to
                // 23, which halves to a price of 11.
                dublonPrice += UnityEngine.Random.Range(5, 11);
            }

            eventData.DublonPrice = dublonPrice <= 6 ? 3 : dublonPrice / 2;
            // Index 0 holds the hunger cost and index 1 the thirst cost.
            eventData.Required[0] = setting.Hunger;
            eventData.Required[1] = setting.Thirst;
            _events.List.Add(eventData);
            Save();
            return eventData;
        }

        private string GetRandomItem(System.Collections.Generic.List<ThingType> items, System.Collections.Generic.List<string> filter)
        {
            // A new generator is made on each call, seeded from the next counter value, so each
            // pick starts a fresh sequence.
            var random = new System.Random(_seed);

            while (true)
            {
                // Keeps drawing until it hits a uid that is not in filter.
                var randomIndex = random.Next(0, items.Count);

                if (!filter.Any(f => f == items[randomIndex].Uid))
                {
                    return items[randomIndex].Uid;
                }
            }
        }

        public void StartEvent(string uid)
        {
            EventSetting setting = _eventsSetting.Get(uid);

            if (setting == null)
            {
                return;
            }

            EventData eventData = _events.List.Find(f => f.Uid == uid);

            if (eventData == null)
            {
                return;
            }

            var randomMinTime = UnityEngine.Random.Range(setting.MinTime, setting.MaxTime);
            // Stored as seconds from DateTime's default value, the form EventPanel's countdown
            // converts back. A 30-minute roll stores the current seconds plus 1800.
            eventData.EndTime = (long) (DateTime.Now.AddMinutes(randomMinTime) - new DateTime()).TotalSeconds;
            eventData.IsStart = true;
            Save();
        }

        public void QuickFinishEvent(string uid)
        {
            EventSetting setting = _eventsSetting.Get(uid);

            if (setting == null)
            {
                return;
            }

            EventData eventData = _events.List.Find(f => f.Uid == uid);

            if (eventData == null)
            {
                return;
            }

            // Setting the end to now lets the countdown finish on its next tick. This change is
            // written only when a later call saves.
            eventData.EndTime = (long) (DateTime.Now - new DateTime()).TotalSeconds;
        }

        public int GetRandomAmount()
        {
            return _eventsSetting.GetRandomItemAmount();
        }

        public void FinishEvent(string uid)
        {
            // Removes every entry with this uid, so the next GetEvent generates a fresh event.
            _events.List.RemoveAll(f => f.Uid == uid);
            Save();
        }
    }
}
