/*
 * Station that turns elapsed time into randomly chosen output without consuming any input. Execute
 * adds the time delta to Progress. For each full recipe duration, Produce drops one randomly
 * picked recipe result into the output cells. CalculateSteps caps how many results fit in those
 * cells, and OnCollect lets outside code drop a given item straight into them. Each produce call
 * reports the items made as one analytics event.
 */
using System;
using System.Linq;
using Acme.Analytics;
using Acme.Cloud.DataService.Interfaces;
using Containers.Models;
using Spreadsheets.Stepables;
using Survival.Models;
using Things.Models;
using UnityEngine;

namespace Manufactures
{
    public class Collector : IManufacture
    {
        private readonly string _name;
        private readonly AnalyticsManager _analitics;
        private readonly System.Random _random;
        private int _oldAmount;

        public Collector(string name, AnalyticsManager analitics)
        {
            _name = name;
            _analitics = analitics;
            _random = new System.Random();
        }

        public StationRecipe Recipe { get; set; }

        public Cell[] Input { get; set; }

        public Cell[] Output { get; set; }

        public LongEntry Progress { get; set; }

        public long Estimaged => Duration - Progress.Value;

        public float Percentage => (float)((double)Progress.Value / (double)Duration);

        public int Duration => Recipe != null ? Recipe.Duration : 0;

        /// <summary>
        /// Stacks onto the output cell already holding this item, or else fills the first empty
        /// cell. If neither exists, nothing happens.
        /// </summary>
        public void OnCollect(Item item, int count)
        {
            var cell = GetOutputOrEmpty(item.Uid.Uid);
            if (cell == null)
                return;

            if (cell.Quantity == 0)
            {
                cell.Put(item, count);
            }
            else
            {
                cell.SafeAdd(count);
            }
        }

        public int Execute(int delta)
        {
            var amount = CalculateSteps();
            // A negative amount means some result has no room, so time is not accumulated and the
            // whole delta is returned.
            if (amount < 0)
                return delta;
            // Defult(20+5)/20 = 1
            // 0/20 = 0
            // 30 / 20 = 1
            // 16/20 = 0
            var reverseSteps = (int)(delta + Progress.Value) / Recipe.Duration;
            // Example, Duration 20: Progress 5 plus delta 20 is one step. If at most one step
            // fits, it is made, Progress resets and amount times 20 is returned. If three fit, one
            // is made, Progress becomes 25 % 20 = 5 and 15 is returned.
            if (reverseSteps >= amount)
            {
                Produce(amount);
                Progress.Value = 0;
                return amount * Recipe.Duration - (int)Progress.Value;
            }
            if (reverseSteps > 0)
            {
                Produce(reverseSteps);
                Progress.Value = (delta + Progress.Value)%(reverseSteps * Recipe.Duration);
                return reverseSteps * Recipe.Duration - (int)Progress.Value;
            }
            // Below one full duration the delta only accumulates.
            Progress.Value += delta;
            return delta;
        }

        private void Produce(int count)
        {
            SetOutput(count);
        }

        public int CalculateSteps()
        {
            var amounts = new int[Recipe.Result.Length];
            for (int i = 0; i < Recipe.Result.Length; i++)
            {
                var result = Recipe.Result[i];
                var output = GetOutputOrEmpty(result.Thing.Uid);
                if (output == null)
                    return -1;
                var total = output.Quantity + result.Amount;
                if (total > result.Item.StackSize)
                    return -1;
                var freeStack = result.Item.StackSize - output.Quantity;
                // A result fits only when one more batch stays within its stack size. The count is
                // then the free space divided by the batch amount, capped at the batch amount.
                // Example: stack 20, 5 held, batch 3 gives 15 / 3 = 5, capped to 3.
                var fit = Mathf.Min(result.Amount, freeStack / result.Amount);

                amounts[i] = fit;
            }

            return amounts.Min();
        }

        public void Reset()
        {
            Progress.Value = 0;
        }

        public bool RecipeIsActual()
        {
            return Recipe != null;
        }

        private void SetOutput(int count)
        {
            if (count < 1)
                return;

            var analytics = new System.Collections.Generic.Dictionary<string, object>
                        {
                            { "name", _name }
                        };
            int itemCount = 1;
            for (int i = 0; i < count; i++)
            {
                // Next's upper bound is exclusive, so any result index can be picked, and the same
                // result may be picked more than once per call.
                var index = _random.Next(0, Recipe.Result.Length);
                var result = Recipe.Result[index];
                var output = GetOutputOrEmpty(result.Thing.Uid);
                if (output == null)
                    continue;
                var real = result.Amount;
                if (output.IsEmpty())
                {
                    output.Set(result.Item, real, 0);
                }
                else
                {
                    output.Add(real);
                }

                // Keys are numbered by a counter that rises only for cells actually filled, so
                // they stay unique across repeated picks.
                analytics.Add("item" + itemCount, result.Item.Uid.Uid);
                analytics.Add("quantity" + itemCount++, real.ToString());
            }

            _analitics.Event("game.craft.item.station", analytics);
        }

        private Cell GetOutput(string uid)
        {
            return Output.FirstOrDefault((f) =>
            {
                if (f.IsEmpty())
                    return false;
                return f.Thing.Uid.Uid == uid;
            });
        }

        private Cell GetOutputOrEmpty(string uid)
        {
            // The first cell already holding this item wins. Failing that, the first empty cell is
            // used, and otherwise null is returned.
            var cell = Output.FirstOrDefault((f) =>
            {
                if (f.IsEmpty())
                    return false;
                return f.Thing.Uid.Uid == uid;
            });
            if(cell == null)
            {
                cell = Output.FirstOrDefault((f) =>
                {
                    return f.IsEmpty();
                });
            }

            return cell;
        }
    }
}
