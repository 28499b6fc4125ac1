/*
 * Finds a pickable by uid in Pickables, falling back to the item generator. Take sends each
 * ordinary entry to the inventory through AddItem, records collection statistics and logs special
 * entries. When requested, it grants 5 experience if the pickable is available.
 */
using Adrvertise;
using Statistics.Signals;
using Survival.Models;
using Survival.Signals;
using UnityEngine;

namespace Survival.Controllers
{
    public class PickablesManager
    {
        private readonly ItemGenerator _generators;
        private readonly Pickables _pickables;
        private readonly AddItem _addItem;
        private readonly StatisticsAdd _statisticsAdd;
        private readonly AddExpirience _addExpirience;
        private readonly AnalyticsRaft _analyticsRaft;

        public PickablesManager(ItemGenerator generators, Pickables pickables, AddItem addItem, 
            StatisticsAdd statisticsAdd, AddExpirience addExpirience, AnalyticsRaft analyticsRaft)
        {
            _generators = generators;
            _pickables = pickables;
            _addItem = addItem;
            _statisticsAdd = statisticsAdd;
            _addExpirience = addExpirience;
            _analyticsRaft = analyticsRaft;
        }

        public IPickable Get(string uid)
        {
            // The generator is consulted only when Pickables returns null.
            return _pickables.Get(uid) ?? _generators.Get(uid);
        }

        /// <summary>
        /// Reports the item to analytics before taking it, so Get runs twice for the same uid.
        /// </summary>
        public void TakeWithAnalytics(string uid, bool isExp)
        {
            var item = Get(uid);
            _analyticsRaft.GetFloatingItem(item);
            Take(uid, isExp);
        }

        /// <summary>
        /// The container statistic fires before any entry is processed. For example, entries Wood
        /// 3, Nothing and a special one add 3 Wood, skip Nothing, log the special one, and report 3
        /// as the all-resources total.
        /// </summary>
        public void Take(string uid, bool isExp)
        {
            var item = Get(uid);
            var count = 0;
            _statisticsAdd.Fire($"container.collected.{uid}", 1);
            foreach (var entry in item.GetEntries())
            {
                if (!entry.Special && entry.Uid != "Nothing")
                {
                    var taked = entry.Count;
                    count += taked;
                    _addItem.Fire(entry.Uid, taked);
                    _statisticsAdd.Fire($"resource.collected.{entry.Uid}", taked);
                    continue;
                }
                if (entry.Special)
                {
                    AddSpecial(entry);
                }
            }

            if (isExp)
            {
                // The cast means isExp true only works for a PickableRandom; any other IPickable
                // throws an InvalidCastException.
                var pickableItem = (PickableRandom) item;
                if (pickableItem.IsAvailable)
                {
                    var exp = 5;
                    _addExpirience.Fire(exp);
                }   
            }
            
            _statisticsAdd.Fire("resource.collected.all", count);
        }

        private void AddSpecial(IItemEntry item)
        {
            // Special entries are only logged with their uid and count; nothing is added to the
            // inventory.
            Debug.Log($"Собран специальный предмет {item.Uid} в количестве {item.Count}");
        }
    }
}
