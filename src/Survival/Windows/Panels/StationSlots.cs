using System;
using System.Linq;
using Acme.Gui.Signals;
using Advertising.Enums;
using Containers.Controllers;
using Containers.Models;
using DefaultNamespace;
using Dublons.Signals;
using Statistics.Signals;
using Survival.Models;
using UnityEngine;

namespace Survival.Windows.Panels
{
    // The cooking slots of a bonfire-like station, kept in its data: "Cell<i>" is 1 when the slot is open, 0 while it
    // is for sale and -1 when the station's level has no such slot; "Timestamp<i>" and "Duration<i>" (ticks) time the
    // dish that waits in output cell i; "Recipie" is the slot whose timer the station's marker shows (-1: none).
    public class StationSlots
    {
        public const int Locked = 0;
        public const int Empty = 1;
        public const int InProgress = 2;
        public const int Ready = 3;

        private readonly StationInstance _instance;

        public StationSlots(StationInstance instance)
        {
            _instance = instance;
        }

        public int Count => Mathf.Min(_instance.GetAmountCells(), _instance.StorageOutput.Cells.Length);

        public long Cell(int index)
        {
            var entry = Entry("Cell" + index);
            return entry == null ? -1 : entry.Value;
        }

        private void Open(int index, Action onOpen)
        {
            Entry("Cell" + index).Value = 1;
            onOpen();
        }

        private int Cost(int index)
        {
            var costs = _instance.Costs;
            return costs != null && index < costs.Length ? costs[index] : 0;
        }

        public Cell Output(int index)
        {
            return _instance.StorageOutput.Cells[index];
        }

        public int State(int index)
        {
            if (Cell(index) != 1)
            {
                return Locked;
            }

            if (Output(index).Thing == null)
            {
                return Empty;
            }

            return Remaining(index) > 0 ? InProgress : Ready;
        }

        // Seconds left until the dish of the slot is ready.
        public long Remaining(int index)
        {
            return Math.Max(0L, _instance.GetRemainingTimeInSeconds(index));
        }

        public int FirstEmpty()
        {
            for (var i = 0; i < Count; i++)
            {
                if (State(i) == Empty)
                {
                    return i;
                }
            }

            return -1;
        }

        // The first slot for sale and the price of it (-1 when none is for sale).
        public int FirstForSale(out int cost)
        {
            for (var i = 0; i < Count; i++)
            {
                if (Cell(i) == 0)
                {
                    cost = Cost(i);
                    return i;
                }
            }

            cost = 0;
            return -1;
        }

        // The first slot is bought for a video while no more than one is open.
        public bool IsFirstBuy()
        {
            var open = 0;
            for (var i = 0; i < Count; i++)
            {
                open += Cell(i) == 1 ? 1 : 0;
            }

            return open <= 1;
        }

        public void Buy(int index, DublonSignals dublons, Action onOpen)
        {
            if (Cell(index) != 0)
            {
                return;
            }

            dublons.DublonSubtract.Fire(Cost(index), () => Open(index, onOpen), null, "station.cell." + _instance.Name);
        }

        public void BuyForVideo(int index, AdvertiseShow advertise, Action onOpen)
        {
            if (Cell(index) != 0)
            {
                return;
            }

            advertise.ShowVideo("station.cell", result =>
            {
                if (result == Result.Success)
                {
                    Open(index, onOpen);
                }
            });
        }

        // Gives the ready dish of the slot to the inventory; false when none is ready or the inventory has no room.
        public bool Collect(int index, StackContainer container, StatisticsAdd statisticsAdd, OpenSignal<AlertPopupManager, string> alert)
        {
            if (State(index) != Ready)
            {
                return false;
            }

            var cell = Output(index);
            if (!container.IsEnoughSpace(cell.Thing.Uid, cell.Quantity))
            {
                alert.Fire("FullInventory");
                return false;
            }

            container.Put(cell.Thing.Uid, cell.Quantity);
            statisticsAdd.Fire("craft.item." + cell.Thing.Uid.Uid, cell.Quantity);
            Clear(index);
            return true;
        }

        public void Start(int index, StationRecipe recipe, int seconds)
        {
            var result = recipe.Result[0];
            Output(index).Put(result.Item, result.Amount);
            Entry("Timestamp" + index).Value = DateTime.Now.Ticks;
            Entry("Duration" + index).Value = seconds * TimeSpan.TicksPerSecond;
            RefreshMarker();
            _instance.StorageOutput.Fire();
        }

        // Takes the given seconds off the slot's timer.
        public void Hasten(int index, long seconds)
        {
            Entry("Timestamp" + index).Value -= seconds * TimeSpan.TicksPerSecond;
            RefreshMarker();
        }

        public void Clear(int index)
        {
            Output(index).Reset();
            Entry("Timestamp" + index).Value = 0;
            Entry("Duration" + index).Value = 0;
            RefreshMarker();
            _instance.StorageOutput.Fire();
        }

        // The marker shows the slot that is ready, else the one that will be ready first.
        private void RefreshMarker()
        {
            var marker = -1;
            for (var i = 0; i < Count; i++)
            {
                var state = State(i);
                if (state == Ready)
                {
                    marker = i;
                    break;
                }

                if (state == InProgress && (marker == -1 || Remaining(i) < Remaining(marker)))
                {
                    marker = i;
                }
            }

            var recipe = Entry("Recipie");
            if (recipe != null)
            {
                recipe.Value = marker;
            }
        }

        private LongEntry Entry(string key)
        {
            return _instance.Data.FirstOrDefault(x => x.Key == key);
        }
    }
}
