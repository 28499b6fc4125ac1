/*
 * Asset holding per-location event settings and two curves. Each curve turns a random value from 0
 * to 1 into an event time or an item amount, truncated to an int.
 */
using System;
using System.Linq;
using Survival.Map.Model;
using UnityEngine;

namespace Survival.MapEvents
{
    [CreateAssetMenu(menuName = "Map/LocationEventsSetting", fileName = "LocationEventsSetting")]
    public class LocationEventsSetting : ScriptableObject
    {
        [SerializeField]
        private EventSetting[] _events;
        [SerializeField]
        private AnimationCurve _itemRandomSpawn;
        [SerializeField]
        private AnimationCurve _timeRandomSpawn;

        /// <summary>
        /// Not serialized, so the seed starts again at zero each time the asset is loaded.
        /// </summary>
        private int _seedValue;

        private int _seed
        {
            get { return _seedValue; }
            set { _seedValue = value == int.MaxValue ? 0 : value; }
        }

        public EventSetting Get(string uid)
        {
            // Returns null when no setting has the uid, and throws if several do.
            return _events.SingleOrDefault(f => f.Uid == uid);
        }

        public int GetRandomEventTime()
        {
            // The post-increment seeds with the current value and then advances the counter
            // through the wrapping setter, so each call uses a new seed.
            var random = new System.Random(_seed++);
            return (int)_timeRandomSpawn.Evaluate((float)random.NextDouble());
        }

        public int GetRandomItemAmount()
        {
            var random = new System.Random(_seed++);
            return (int)_itemRandomSpawn.Evaluate((float)random.NextDouble());
        }
    }
}
