/*
 * Serializable settings for one map event: its uid, minimum and maximum time, hunger, thirst and
 * reward thing types.
 */
using System.Collections.Generic;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Map.Model
{
    [System.Serializable]
    public class EventSetting
    {
        public string Uid;
        public int MinTime;
        public int MaxTime;
        public int Hunger;
        public int Thirst;
        public List<ThingType> Reward = new List<ThingType>();
    }
}
