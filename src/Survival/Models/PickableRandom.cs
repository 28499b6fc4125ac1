/*
 * Serializable item generator that returns a random subset of its item entries on each GetEntries
 * call. It works on a copy of Items, picks a count from MinCommon and MaxCommon, then draws
 * entries one at a time by weighted Chance without replacement, so no entry appears twice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Survival.Models
{
    [System.Serializable]
    public class PickableRandom : IPickable
    {
        public string Id;
        public bool IsSpecial;

        public List<ItemEntry> Items;

        public bool IsAvailable;
        public int MinCommon = 1;
        public int MaxCommon = 1;
        /// <summary>
        /// Weight used by ItemGenerator when choosing between generators.
        /// </summary>
        public float ChanceToSpawn = 1f;

        public string Uid
        {
            get { return Id; }
        }

        public bool Special
        {
            get { return IsSpecial; }
        }

        public IEnumerable<IItemEntry> GetEntries()
        {
            List<ItemEntry> items = new List<ItemEntry>();

            foreach (ItemEntry elem in Items)
            {
                items.Add(elem);
            }

            int count;
            // Random.Range on ints excludes the upper bound: MinCommon 1 and MaxCommon 3 with five
            // items give a count from 1 to 3.
            if (MaxCommon >= items.Count)
            {
                count = UnityEngine.Random.Range(MinCommon, items.Count);
            }
            else
            {
                count = UnityEngine.Random.Range(MinCommon, MaxCommon + 1);
            }

            ItemEntry[] result = SetEntries(items, count);
            int countActually = result.Length;
            ItemEntry[] returned = new ItemEntry[countActually];

            result.CopyTo(returned, 0);

            return returned;
        }

        /// <summary>
        /// Each pass sums the remaining chances, rolls within that total and takes the entry whose
        /// range holds the roll, removing it from the working list. With chances 2 and 1, a roll of
        /// 2.4 takes the second entry. If the remaining chances sum to zero or less, the result is
        /// trimmed to what was drawn so far.
        /// </summary>
        private ItemEntry[] SetEntries(List<ItemEntry> items, int attempts)
        {
            float total = 0;
            int index = 0;

            ItemEntry[] result = new ItemEntry[attempts];

            for (int i = 0, c = items.Count; i < c; i++)
            {
                total += items[i].Chance;
            }

            if (items.Count > 0)
            {
                while (attempts > 0)
                {
                    total = items.Sum(e => e.Chance);
                    if (total <= 0)
                    {
                        Array.Resize(ref result, index);
                        break;
                    }

                    float rnd = UnityEngine.Random.Range(0, total);
                    float acu = 0;

                    for (int i = 0, c = items.Count; i < c; i++)
                    {
                        if (rnd >= acu && rnd < acu + items[i].Chance)
                        {
                            result[index] = items[i];
                            items.RemoveAt(i);

                            attempts--;
                            index++;
                            break;
                        }

                        acu += items[i].Chance;
                    }
                }
            }
            
            return result;
        }
    }
}
