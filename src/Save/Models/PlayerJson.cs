/*
 * A serializable holder with fields only. Its lists, arrays, strings and Status records start
 * empty rather than null, so a new record can be read without null checks. It covers progress,
 * recipes, death and respawn state, vitals, position, timers and containers.
 */
using System;
using System.Collections.Generic;
using Containers.Models;
using Survival.Models;
using Things.Models;
using UnityEngine;

namespace Save.Models
{
    // The player's save record, kept by PlayerManager in the data store.
    [Serializable]
    public class PlayerJson
    {
        public string Name = string.Empty;
        public int Dublon;
        public int Level;
        public float CurrentExpirience;

        public List<string> RecipeUids = new List<string>();
        public List<long> RecipeTimers = new List<long>();

        public RespawnType RespawnType;
        public bool IsDie;
        public string Death = string.Empty;
        public bool ToCharacteristic;

        public Status Health = new Status();
        public Status Hunger = new Status();
        public Status Thirst = new Status();

        public Vector3 Position;
        public float CurrentWorldTime;
        public float TotalPlayerTime;

        public List<StorageJson> Containers = new List<StorageJson>();
        public LongEntry[] Entries = new LongEntry[0];
        public string[] UidEntries = new string[0];

        public List<Ingredient> SavedItems = new List<Ingredient>();
    }
}
