/*
 * Serializable island address made of archipelago and island numbers, with flat numbering of 34
 * islands per archipelago. Arcipelago is a hidden serialized copy that both constructors keep in
 * step and that Initialize copies back into Archipelago.
 */
using System;

namespace Survival.Islands.Data
{
    [Serializable]
    public struct Index
    {
        [UnityEngine.HideInInspector]
        public int Arcipelago;
        public int Archipelago;
        public int Island;

        [NonSerialized] private const int MAX_ISLANDS_IN_ARCHIPELAGO = 34;

        public Index(int arcipelago, int island)
        {
            Archipelago = arcipelago;
            // Island numbers above 34 are clamped to 34.
            Island = OverIslands(island) ? MAX_ISLANDS_IN_ARCHIPELAGO : island;
            Arcipelago = Archipelago;
        }

        /// <summary>
        /// Flat index counted from 0: index 35 gives archipelago 2, island 2.
        /// </summary>
        public Index(int index)
        {
            Archipelago = 1 + index / MAX_ISLANDS_IN_ARCHIPELAGO;
            Island = 1 + index % MAX_ISLANDS_IN_ARCHIPELAGO;
            Arcipelago = Archipelago;
        }

        public void Initialize()
        {
            Archipelago = Arcipelago;
        }

        /// <summary>
        /// Archipelago 2, island 2 gives (2 - 1) * 34 + 2 = 36.
        /// </summary>
        public int GetNumber()
        {
            return (Archipelago - 1) * MAX_ISLANDS_IN_ARCHIPELAGO + Island;
        }

        public static Index GetTutorial()
        {
            return new Index(1, 1);
        }

        /// <summary>
        /// Equality compares Archipelago and Island and ignores Arcipelago.
        /// </summary>
        public static bool operator ==(Index x, Index y)
        {
            return x.Archipelago == y.Archipelago && x.Island == y.Island;
        }

        public static bool operator !=(Index x, Index y)
        {
            return !(x == y);
        }

        public bool IsTutorial()
        {
            return this.Equals(GetTutorial());
        }

        public string GetUid()
        {
            return Archipelago.ToString() + "." + Island.ToString();
        }

        public override string ToString()
        {
            return GetUid();
        }

        private static bool OverIslands(int island)
        {
            return island > MAX_ISLANDS_IN_ARCHIPELAGO;
        }
    }
}
