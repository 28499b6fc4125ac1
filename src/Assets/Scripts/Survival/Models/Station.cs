/*
 * Serializable data describing a station: its uid, kind, keyed long values, container settings,
 * recipes, upgrades, slot count and per-slot costs.
 */
using System;
using static Containers.Models.Storage;

namespace Survival.Models
{
    [Serializable]
    public class Station
    {
        public string Uid;
        public string Kind;

        public LongEntry[] Entries;

        public Containers.Models.Storage.Settings[] Containers;

        public StationRecipe[] Recipes;

        public StationUpgrade[] Upgrades;
        public int Slots;
        public int[] SlotCosts;
    }
}
