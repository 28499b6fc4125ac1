/*
 * Serializable per-archipelago drop settings: ranges for drops and three chest kinds, plus a
 * single int for main chests.
 */
using Survival.Helpers;
using UnityEngine;

namespace Survival.Islands.Data.Drop
{
    [System.Serializable]
    public class DropsModel
    {
        public int Archipelago;
        public Range Drop;
        public Range Chest;
        public Range ClosedChest;
        public Range Closed2Chest;
        public int MainChest;
    }
}
