/*
 * Wraps one placed station: its definition, its saved key/value entries in Data, and the storages
 * and Manufacture that its Kind selects. The constructor wires storage change callbacks by Kind,
 * then restores or resets state from entries keyed "Timestamp", "Recipie", "Progress" and "Cell…".
 * Storage changes recompute StoragesState, which raises OnStoregesState only when the value
 * changes. SetReciept depends on that state, so it runs after CheckFill. Refresh receives a
 * timestamp, runs the Manufacture for the time elapsed since the stored one and then stores the
 * new one; the timer helpers read the same Timestamp and Duration entries.
 */
using System;
using System.Linq;
using Containers;
using Containers.Models;
using Manufactures;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Signals;
using Things.Models;
using UnityEngine;

namespace Survival.Models
{
    public class StationInstance
    {
        /// <summary>
        /// Set once Refresh sees an actual recipe; OnPutItem starts a process only while it is
        /// false, and Refresh removes the remaining process time when it switches back.
        /// </summary>
        private bool _isStart;
        /// <summary>
        /// Instance identifier; the Collector case compares it with the uid of each collect event.
        /// </summary>
        public readonly string Uid;
        private readonly Station _station;
        public readonly IStorage StorageInput;
        public readonly IStorage StorageOutput;
        /// <summary>
        /// Entries looked up by Key; the station's state is read from and written to these objects.
        /// </summary>
        public readonly             LongEntry[]            Data;
        private readonly             Acme.Analytics.AnalyticsManager _analitics;
        private readonly             StatisticsAdd          _statisticsAdd;
        private readonly             ProcessesManager       _processesManager;
        private readonly             AddItem                _addItem;
        private              readonly LongEntry _timestamp;
        /// <summary>
        /// Null when Data has no "Recipie" entry, in which case SetReciept always selects recipe 0.
        /// </summary>
        private              readonly LongEntry _currentReciept;
        public readonly IManufacture Manufacture;
        public readonly Heat         Heat;
        private              StoragesStateEnum _storageState;
        
        /// <summary>
        /// Starts with an empty handler so the StoragesState setter can invoke it without a null
        /// check.
        /// </summary>
        public event Action<StoragesStateEnum> OnStoregesState = state => { };
        
        public enum StoragesStateEnum
        {
            /// <summary>
            /// Value before any storage check has run.
            /// </summary>
            None,
            Empty,
            FilledOut
        }
        public StationInstance(string uid,
            Station station,
            IStorage[] storage,
            LongEntry[] data,
            Acme.Analytics.AnalyticsManager analitics,
            CollectItems collectItems,
            StatisticsAdd statisticsAdd,
            ProcessesManager processesManager,
            AddItem addItem)
        {
            Uid = uid;
            Data = data;
            _analitics = analitics;
            _statisticsAdd = statisticsAdd;
            _processesManager = processesManager;
            _addItem = addItem;
            _station = station;
            _timestamp = Data.SingleOrDefault(x => x.Key == "Timestamp");
            _currentReciept = Data.SingleOrDefault(f => f.Key == "Recipie");
            switch (station.Kind)
            {
                // Input goes to OnPutItem, which can refund items or start a process; output only
                // updates the storage state.
                case "Manufacture":
                    StorageInput = storage[0];
                    StorageOutput = storage[1];
                    StorageInput.Listen(OnPutItem);
                    StorageOutput.Listen(CheckFill);
                    // Runs before SetReciept so that the saved recipe is restored only when the
                    // storages already hold something.
                    CheckFill();
                    Manufacture = new Manufacture(
                        Name,
                        _analitics,
                        OnCraft)
                    {
                        Input = StorageInput.Cells,
                        Output = StorageOutput.Cells,
                        Progress = Data.SingleOrDefault(x => x.Key == "Progress")
                    };
                    SetReciept();
                    break;
                // No CheckFill or SetReciept here, so StoragesState stays None until a storage
                // changes.
                case "StationBonfire":
                    StorageInput = storage[0];
                    StorageOutput = storage[1];
                    StorageInput.Listen(CheckFill);
                    StorageOutput.Listen(CheckFill);
                    Manufacture = new Manufacture(
                        Name,
                        _analitics,
                        OnCraft)
                    {
                        Input = StorageInput.Cells,
                        Output = StorageOutput.Cells
                    };
                    // Single throws if Cell0 is missing or duplicated; a zero Cell0 is set to 1,
                    // and the recipe index -1 makes SetRecipe leave Manufacture.Recipe unassigned.
                    var cell0Data = Data.Single(x => x.Key == "Cell0");
                    if (cell0Data.Value == 0)
                    {
                        cell0Data.Value = 1;
                        Data.Single(x => x.Key == "Recipie").Value = -1;
                    }
                    // The first input cell holds one item at most.
                    StorageInput.Cells[0].SetStackSize(1);
                    break;
                case "StationUpgradable":
                    StorageInput = storage[0];
                    StorageOutput = storage[1];
                    StorageInput.Listen(CheckFill);
                    StorageOutput.Listen(CheckFill);
                    Manufacture = new Manufacture(
                        Name,
                        _analitics,
                        OnCraft)
                    {
                        Input = StorageInput.Cells,
                        Output = StorageOutput.Cells
                    };
                    var cell0 = Data.Single(x => x.Key == "Cell0");
                    if (cell0.Value == 0)
                    {
                        cell0.Value = 1;
                        Data.Single(x => x.Key == "Recipie").Value = -1;
                    }
                    StorageInput.Cells[0].SetStackSize(1);
                    // Entries valued -1 count as locked, and the unlocked count is taken from a
                    // fixed total of 4; for example, Slots 2 with one locked entry gives 3 ≠ 2, so
                    // entries at positions 2 and 3 become -1. Entries below Slots keep their
                    // current value.
                    var dataArr = Data.Where(x => x.Key.Contains("Cell")).ToArray();
                    var countUnloked = dataArr.Count(x => x.Value == -1);
                    countUnloked = 4 - countUnloked;
                    if (countUnloked != station.Slots)
                    {
                        for (int i = 0; i < dataArr.Length; i++)
                        {
                            if (i >= station.Slots)
                            {
                                dataArr[i].Value = -1;
                            }
                        }
                    } 
                    break;
                // Same as Manufacture, except that input changes only update the storage state.
                case "Christmas":
                    StorageInput = storage[0];
                    StorageOutput = storage[1];
                    StorageInput.Listen(CheckFill);
                    StorageOutput.Listen(CheckFill);
                    CheckFill();
                    Manufacture = new Manufacture(
                        Name,
                        _analitics,
                        OnCraft)
                    {
                        Input = StorageInput.Cells,
                        Output = StorageOutput.Cells
                    };
                    SetReciept();
                    break;
                // Has only an output storage, at storage[0], and its Manufacture gets no craft
                // callback.
                case "Fabric":
                    StorageOutput = storage[0];
                    StorageOutput.Listen(CheckFill);
                    CheckFill();
                    Manufacture = new Fabric(
                        Name,
                        _analitics)
                    {
                        Output = StorageOutput.Cells,
                        Progress = Data.SingleOrDefault(x => x.Key == "Progress")
                    };
                    SetReciept();
                    break;
                case "Collector":
                    StorageOutput = storage[0];
                    StorageOutput.Listen(CheckFill);
                    CheckFill();
                    var collector = new Collector(
                        Name,
                        _analitics)
                    {
                        Output = StorageOutput.Cells,
                        Progress = Data.SingleOrDefault(x => x.Key == "Progress")                        
                    };
                    // Collect events are shared, so only the ones carrying this instance's Uid
                    // reach the collector.
                    collectItems.Listen((u, item, count) =>
                    {
                        if (u == Uid)
                        {
                            collector.OnCollect(item, count);
                        }
                    });
                    Manufacture = collector;
                    SetReciept();
                    break;
                // Chests get an input storage only, and no Manufacture is created for them.
                case "Chest":
                case "ChestExtendable":
                    StorageInput = storage[0];
                    break;
                case "LotteryBox":
                    var tempTimer = data.First(x => x.Key == "Duration");
                    // Overwritten on every construction: 30 × 600,000,000 = 18,000,000,000 ticks.
                    // A non-zero Timestamp is kept, so an existing countdown continues.
                    tempTimer.Value = TimeSpan.TicksPerMinute * 30;
                    if (_timestamp.Value == 0)
                        _timestamp.Value = DateTime.Now.Ticks;
                    break;
            }
        }

        /// <summary>
        /// The station definition's Uid, not the instance Uid.
        /// </summary>
        public string Name => _station.Uid;

        /// <summary>
        /// Cached by Refresh after each Execute.
        /// </summary>
        public int CalculateSteps => _calculateSteps;

        private int _calculateSteps;

        public string Kind => _station.Kind;

        public StationRecipe[] Recipes => _station.Recipes;
        public StationUpgrade[] Upgrades => _station.Upgrades;
        
        public int[] Costs => _station.SlotCosts;

        /// <summary>
        /// The setter raises OnStoregesState only when the value actually changes.
        /// </summary>
        public StoragesStateEnum StoragesState
        {
            get => _storageState;
            private set
            {
                if (_storageState != value)
                {
                    _storageState = value;
                    OnStoregesState(value);
                }
            }
        }

        /// <summary>
        /// At the process limit the input is emptied back to the backpack and nothing starts.
        /// Otherwise, once the recipe is actual, a process of Duration × steps is started; for
        /// example, 120 × 3 = 360.
        /// </summary>
        private void OnPutItem()
        {
            if (_processesManager.IsLimit())
            {
                ReturnItemsToBackPack();
                _processesManager.ShowNeedMore();
                return;
            }
            
            CheckStorages(StorageInput, StorageOutput);
            if (Manufacture.RecipeIsActual())
            {
                if (!_isStart)
                {
                    _processesManager.StartProcess(Manufacture.Duration * Manufacture.CalculateSteps());
                }
            }
        }

        /// <summary>
        /// Removes the CheckFill subscriptions made in the constructor; the kinds not listed here
        /// subscribed nothing through CheckFill.
        /// </summary>
        public void Unlisten()
        {
            switch (_station.Kind)
            {
                case "Manufacture":
                case "StationBonfire":
                case "StationUpgradable":
                case "Christmas":
                    if (StorageInput == null || StorageOutput == null) return;
                    StorageInput.Unlisten(CheckFill);
                    StorageOutput.Unlisten(CheckFill);
                    break;
                case "Fabric":
                case "Collector":
                {
                    if (StorageOutput == null) return;
                    StorageOutput.Unlisten(CheckFill);
                    break;
                }
            }
        }

        /// <summary>
        /// Kinds that are not listed, including StationBonfire and StationUpgradable, leave the
        /// state unchanged here.
        /// </summary>
        private void CheckFill()
        {
            switch (_station.Kind)
            {
                case "Manufacture":
                case "Christmas":
                    CheckStorages(StorageInput, StorageOutput);
                    break;
                case "Fabric":
                case "Collector":
                    CheckStorages(StorageOutput);
                    break;
            }
        }
        
        /// <summary>
        /// Each occupied cell's item uid and quantity is sent through AddItem, and every cell is
        /// then cleared by its own quantity.
        /// </summary>
        private void ReturnItemsToBackPack()
        {
            foreach (var cell in StorageInput.Cells)
            {
                if (cell.Thing != null)
                {
                    _addItem.Fire(cell.Thing.Uid.Uid, cell.Quantity);
                }

                cell.Remove(cell.Quantity);
            }
        }

        private void OnCraft(string uid, int amount)
        {
            // Key is "craft.item." followed by the item uid.
            _statisticsAdd.Fire("craft.item." + uid, amount);
        }

        /// <summary>
        /// With a saved entry, the recipe is restored only when the storages are FilledOut; without
        /// an entry, recipe 0 is used unconditionally.
        /// </summary>
        public void SetReciept()
        {
            if (_currentReciept != null)
            {
                if (StoragesState == StoragesStateEnum.FilledOut)
                {
                    SetRecipe((int) _currentReciept.Value);
                }
            }
            else
            {
                SetRecipe(0);
            }
        }

        /// <summary>
        /// The first non-empty cell in any storage gives FilledOut and stops the scan; all-empty
        /// storages, or no storages at all, give Empty.
        /// </summary>
        private void CheckStorages(params IStorage[] storages)
        {
            foreach (var storage in storages)
            {
                foreach (var cell in storage.Cells)
                {
                    if (cell.IsEmpty() == false)
                    {
                        StoragesState = StoragesStateEnum.FilledOut;
                        return;
                    }
                }
            }
            StoragesState = StoragesStateEnum.Empty;
        }

        /// <summary>
        /// Same scan as CheckStorages, but it writes the backing field, so OnStoregesState is not
        /// raised.
        /// </summary>
        public StoragesStateEnum IsEmptyStorages(params IStorage[] storages)
        {
            foreach (var storage in storages)
            {
                foreach (var cell in storage.Cells)
                {
                    if (cell.IsEmpty() == false)
                    {
                        _storageState = StoragesStateEnum.FilledOut;
                        return StoragesStateEnum.FilledOut;
                    }
                }
            }
            _storageState = StoragesStateEnum.Empty;
            return StoragesStateEnum.Empty;
        }
        /// <summary>
        /// The first call on a zero timestamp adopts the given value, so its delta is 0. For
        /// example, stored 100 and given 130 gives delta 30; a smaller given value is clamped to 0.
        /// </summary>
        public void Refresh(long timestamp)
        {
            if (_timestamp.Value == 0)
            {
                _timestamp.Value = timestamp;
            }

            int delta = (int) (timestamp - _timestamp.Value);
            delta = delta >= 0 ? delta : 0;
            
            if (Manufacture.RecipeIsActual() == false) //если условие не выполняется, то мы убираем рецепт.
            {
                if (Manufacture.Recipe != null)
                {
                    if (_isStart)
                    {
                        _isStart = false;
                        
                        // Uses the step count cached by the previous Refresh: steps 3, Duration
                        // 120 and Estimaged 45 give 2 × 120 + 45 = 285.
                        var remain = (_calculateSteps - 1) * Manufacture.Duration + Manufacture.Estimaged;
                        Debug.Log("остаток=" + remain);
                        _processesManager.RemoveProcessByTime(remain);
                    }
                    Manufacture.Reset();
                }
            }
            else if (!_isStart)
            {
                _isStart = true;
                // Fired once per start, keyed by station name and the first result's item uid.
                var statisticKey = $"{Name}.Start.{Manufacture.Recipe.Result[0].Thing.Uid}";
                _statisticsAdd.Fire(statisticKey, 1);
            }

            // Execute runs before steps are cached and the timestamp is advanced, so the next
            // delta counts from this call.
            Execute(delta);
            _calculateSteps = Manufacture.CalculateSteps();
            _timestamp.Value = timestamp;
        }

        /// <summary>
        /// The saved index is written even when it is out of range (for example -1), but Recipe
        /// changes only for indices 0 to Length-1.
        /// </summary>
        public void SetRecipe(int index)
        {
            if (_currentReciept != null)
            {
                _currentReciept.Value = index;
            }

            if (index >= Recipes.Length ||
                index < 0)
            {
                return;
            }
            
            Manufacture.Recipe = Recipes[index];
        }

        private void Execute(int delta)
        {
            if (Manufacture.RecipeIsActual() == false ||
                Manufacture == null)
            {
                return;
            }
            // With Heat, the elapsed time is capped by the available heat, and whatever Execute
            // reports as consumed is taken from it.
            if (Heat != null)
            {
                var consumed = Manufacture.Execute(Mathf.Min(Heat.Amount, delta));
                Heat.Consume(consumed);
            }
            else
            {
                Manufacture.Execute(delta);
            }
        }
        
        /// <summary>
        /// Shifts every entry whose key contains "Timestamp", which increases the remaining time
        /// that GetRemainingTimeInSeconds reports by the same amount.
        /// </summary>
        public void AddTime(long time)
        {
            var timestampArr = Data.Where(le => le.Key.Contains("Timestamp")).ToArray();
            for (int i = 0; i < timestampArr.Length; i++)
            {
                timestampArr[i].Value += time;
            }
        }

        /// <summary>
        /// indexCell indexes the Timestamp entries in Data order; returns -1 when there are none.
        /// </summary>
        public long GetTime(int indexCell)
        {
            var timestampArr = Data.Where(le => le.Key.Contains("Timestamp")).ToArray();
            return (timestampArr != null && timestampArr.Length > 0) ? timestampArr[indexCell].Value : -1;
        }

        /// <summary>
        /// Counts the entries whose key contains "Duration".
        /// </summary>
        public int GetAmountCells()
        {
            return Data.Where(le => le.Key.Contains("Duration")).ToArray().Length;
        }

        /// <summary>
        /// (duration − elapsed) / TicksPerSecond, truncated: 18e9 ticks with 6e9 elapsed gives 1200
        /// seconds. The result goes negative once the time has passed, and -1 means there are no
        /// entries.
        /// </summary>
        public long GetRemainingTimeInSeconds(int indexCell)
        {
            var timestampArr = Data.Where(le => le.Key.Contains("Timestamp")).ToArray();
            var durationArr = Data.Where(le => le.Key.Contains("Duration")).ToArray();
            if (timestampArr != null && timestampArr.Length > 0 &&
                durationArr != null && durationArr.Length > 0)
            {
                return (durationArr[indexCell].Value - (DateTime.Now.Ticks - timestampArr[indexCell].Value)) / TimeSpan.TicksPerSecond;
            }

            return -1;
        }

        /// <summary>
        /// Returns the item uid in the given output cell, or an empty string when there is no
        /// output storage, the cell is empty, or the lookup throws, for example on a bad index.
        /// </summary>
        public string GetItemInOutput(int index)
        {
            if (StorageOutput == null)
            {
                return string.Empty;
            }

            try
            {
                if (StorageOutput.Cells[index] != null &&
                    StorageOutput.Cells[index].Thing != null)
                {
                    var thing =StorageOutput.Cells[index].Thing.Uid;
                    return thing.Uid;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
                return string.Empty;
            }

            return string.Empty;
        }
    }
}
