/*
 * Serializable item drop entry whose Count rolls a new amount on every read.
 */
using System;
using UnityEngine;

namespace Survival.Models
{
    [Serializable]
    public class ItemEntry : IItemEntry
    {
        public string Name;
        public int Min;
        public int Max;
        public bool IsSpecial;
        public float Chance = 1f;

        public string Uid => Name;
        /// <summary>
        /// Max is inclusive: Min 1 and Max 3 yield 1, 2 or 3.
        /// </summary>
        public int Count => UnityEngine.Random.Range(Min, Max + 1);
        public bool Special => IsSpecial;
    }
}
