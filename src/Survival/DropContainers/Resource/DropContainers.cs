/*
 * Holds a serialized list of drop container models and turns them into rewards: items carry a
 * chance weight and a Min/Max quantity range. Each reward method first resolves a model through
 * the Get overloads, which fall back to the Open container and then to the first list entry
 * instead of returning null. The reward methods then draw either a weighted random item, the
 * lowest-chance items, random items under a chance cap, or every item, each with a random
 * quantity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Survival.Models;
using UnityEngine;
using UnityEngine.Serialization;

namespace DropContainers.Resource
{
    [CreateAssetMenu(menuName = "Survival/DropContainers", fileName = "DropContainers")]
    public class DropContainers : DownloadableScriptableObject
    {
        /// <summary>
        /// Looked up by matching each model's Uid against an enum name or a string uid; Get(string)
        /// reads index 0 as its fallback, so it needs at least one entry.
        /// </summary>
        [FormerlySerializedAs("_containers")] [SerializeField] private List<Models.DropContainerModel> _containers;

        /// <summary>
        /// For a type with no model, this logs and retries with Open; if Open itself is missing,
        /// Get(string) returns the first entry, so the recursion stops after at most one retry.
        /// </summary>
        public Models.DropContainerModel Get(TypeDropContainers drop)
        {
            var container = _containers.Find(c => c.Uid == drop.ToString());

            if (container == null)
            {
                Debug.LogError(
                    $"[DropContainers] can't find container model for type = {drop}\nReturn 'open' container.");
            }

            return container ?? (drop == TypeDropContainers.Open ? Get(drop.ToString()) : Get(TypeDropContainers.Open));
        }

        public Models.DropContainerModel Get(DropContainerComponent drop)
        {
            var container = _containers.Find(c => c.Uid == drop.TypeDropContainers.ToString());

            // When the component's type name finds no model, its own Uid is tried through
            // Get(string), which also supplies the first-entry fallback.
            return container ?? Get(drop.Uid);
        }

        public Models.DropContainerModel Get(string uid)
        {
            // SingleOrDefault throws if two models share the uid, unlike the Find calls above,
            // which take the first match.
            var container = _containers.SingleOrDefault(x => x.Uid == uid);
            if (container != null) return container;
            Debug.LogErrorFormat(
                "[DropContainers] Can't find container with uid = '{0}'\n and generate default container '{1}'", uid,
                _containers[0].Uid);
            return _containers[0];
        }

        public List<ItemWithQuantity> GetRandomPrizesFromContainer(TypeDropContainers typeDropContainers)
        {
            List<ItemWithQuantity> rewardInfo = new List<ItemWithQuantity>();

            var dropContainer = Get(typeDropContainers);
            // Unity's integer Random.Range excludes its upper bound, so the +1 makes MaxCommon
            // reachable; MinCommon 1 and MaxCommon 3 gives 1, 2 or 3 draws.
            int randomPrizesCount = UnityEngine.Random.Range(dropContainer.Content.MinCommon,
                dropContainer.Content.MaxCommon + 1);
            for (int i = 0; i < randomPrizesCount; i++)
            {
                rewardInfo.Add(GetRandomPizeFromContainer(typeDropContainers));
            }

            return rewardInfo;
        }

        public ItemWithQuantity GetRandomPizeFromContainer(TypeDropContainers typeDropContainers)
        {
            var container = Get(typeDropContainers);

            // Weights are truncated to int before summing, so fractional chances are partly lost.
            var maxChance = 0;
            var items = container.Content.Items;
            foreach (ItemEntry item in items)
            {
                maxChance += (int)item.Chance;
            }

            // With chances 10 and 30 the total is 40 and rand is 0..40; the loop returns the first
            // item for rand 0..10 and the second for 11..40.
            var rand = UnityEngine.Random.Range(0, maxChance + 1);

            var tempChance = 0;
            for (int i = 0; i < items.Count; i++)
            {
                tempChance += (int)items[i].Chance;
                if (tempChance < rand) continue;
                return new ItemWithQuantity(items[i].Uid, UnityEngine.Random.Range(items[i].Min, items[i].Max + 1));
            }

            // Reached only when the container has no items, since the last running total equals
            // maxChance, which is never less than rand.
            return null;
        }

        public List<ItemWithQuantity> GetRarePrizesFromContainer(TypeDropContainers typeDropContainer,
            int requiredPrizes)
        {
            List<ItemWithQuantity> rewardInfo = new List<ItemWithQuantity>();

            var container = Get(typeDropContainer);
            // Sorting a copy leaves the model's own item order untouched; ascending chance puts
            // the rarest items first.
            var itemEntries = container.Content.Items.ToList();
            itemEntries.Sort(CompareByChance);

            // Takes the lesser of requiredPrizes and the item count, so asking for more prizes
            // than exist returns every item once.
            for (int i = 0; requiredPrizes > itemEntries.Count ? i < itemEntries.Count : i < requiredPrizes; i++)
            {
                rewardInfo.Add(new ItemWithQuantity(itemEntries[i].Uid,
                    UnityEngine.Random.Range(itemEntries[i].Min, itemEntries[i].Max + 1)));
            }

            return rewardInfo;
        }

        public List<ItemWithQuantity> GetRarePrizesFromContainer(TypeDropContainers typeDropContainer,
            int requiredPrizes, int maxChance)
        {
            List<ItemWithQuantity> rewardInfo = new List<ItemWithQuantity>();

            var container = Get(typeDropContainer);
            var itemEntries = container.Content.Items.ToList();
            itemEntries.Sort(CompareByChance);
            // Only entries whose chance does not exceed the cap are kept, and duplicates by Uid
            // are dropped before padding.
            itemEntries = itemEntries.FindAll((x) => x.Chance <= maxChance);

            itemEntries = RemoveDublicates(itemEntries);

            if (itemEntries.Count < requiredPrizes)
            {
                int missingPrizes = (requiredPrizes - itemEntries.Count);
                // Pads the pool by copying random existing entries, so a result can repeat an item
                // only when fewer distinct items than requested pass the filter.
                for (int i = 0; i < missingPrizes; i++)
                {
                    itemEntries.Add(itemEntries[UnityEngine.Random.Range(0, itemEntries.Count)]);
                }
            }
            
            for (int i = 0; i < requiredPrizes; i++)
            {
                var randomEntry = UnityEngine.Random.Range(0, itemEntries.Count);
                rewardInfo.Add(new ItemWithQuantity(itemEntries[randomEntry].Uid,
                    UnityEngine.Random.Range(itemEntries[randomEntry].Min, itemEntries[randomEntry].Max + 1)));
                // Removing the drawn entry makes each pick come from the remaining pool, without
                // replacement.
                itemEntries.RemoveAt(randomEntry);
            }

            return rewardInfo;
        }

        List<ItemEntry> RemoveDublicates(List<ItemEntry> entries)
        {
            // Gathers the later index of every pair of entries with the same Uid; the list passed
            // in is modified in place and returned.
            var indexForRemove = new List<int>();
            for (int i = 0; i < entries.Count; i++)
            {
                for (int j = i + 1; j < entries.Count; j++)
                {
                    if (entries[i].Uid == entries[j].Uid) indexForRemove.Add(j);
                }
            }

            for (int i = 0; i < indexForRemove.Count; i++)
            {
                entries.RemoveAt(indexForRemove[i]);
                for (int j = 0; j < indexForRemove.Count; j++)
                {
                    indexForRemove[j]--;
                }
            }

            return entries;
        }

        public List<ItemWithQuantity> GetAllPrizes(TypeDropContainers typeDropContainer)
        {
            List<ItemWithQuantity> rewardInfo = new List<ItemWithQuantity>();

            var itemEntries = Get(typeDropContainer).Content.Items;

            // Every entry is included exactly once, only its quantity is random within Min..Max
            // inclusive.
            for (int i = 0; i < itemEntries.Count; i++)
            {
                rewardInfo.Add(new ItemWithQuantity(itemEntries[i].Uid,
                    UnityEngine.Random.Range(itemEntries[i].Min, itemEntries[i].Max + 1)));
            }

            return rewardInfo;
        }

        int CompareByChance(ItemEntry x, ItemEntry y)
        {
            // Orders entries by ascending chance.
            return x.Chance.CompareTo(y.Chance);
        }

        public override void Clear()
        {
            _containers.Clear();
        }

        public class ItemWithQuantity
        {
            public string Item;
            public int Quantity;

            public ItemWithQuantity(string item, int quantity)
            {
                Item = item;
                Quantity = quantity;
            }
        }
    }
}
