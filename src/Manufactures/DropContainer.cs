/*
 * Execute moves the station's timer forward by a delta. CalculateSteps caps how many fills fit,
 * Produce puts them into Output cells picked by GetOutputOrEmpty, and Refresh recomputes Duration,
 * Estimaged and Percentage from Progress. Progress keeps leftover time between calls.
 */
using System;
using System.Linq;
using Containers.Models;

namespace Manufactures
{
    // A station that refills with its recipe's result each time the recipe's duration passes, as long as the
    // result fits in the output; it consumes nothing.
    public partial class DropContainer
    {
        public int Execute(int delta)
        {
            Duration = Recipe != null ? Recipe.Duration : 0;
            var amount = CalculateSteps();
            // With no room in the output or no positive duration, nothing is made and Progress is
            // left as it was.
            if (amount < 1 || Duration <= 0)
            {
                Refresh();
                return delta;
            }

            // Counts whole durations in stored progress plus delta: Duration 10, Progress 3 and
            // delta 25 give 28 / 10 = 2.
            var steps = (int)((delta + Progress.Value) / Duration);
            // If the time covers every fill that fits, only those are made, and zeroing Progress
            // drops the extra time.
            if (steps >= amount)
            {
                Produce(amount);
                Progress.Value = 0;
                Refresh();
                return amount * Duration;
            }

            if (steps > 0)
            {
                Produce(steps);
                // Since 28 - 20 is below one Duration, 28 % 20 = 8 carries over to the next call.
                Progress.Value = (delta + Progress.Value) % (steps * Duration);
                Refresh();
                return steps * Duration - (int)Progress.Value;
            }

            Progress.Value += delta;
            Refresh();
            return delta;
        }

        public void Reset()
        {
            Progress.Value = 0;
            Refresh();
        }

        public bool RecipeIsActual()
        {
            return Recipe != null;
        }

        // How many fills fit in the output.
        public int CalculateSteps()
        {
            if (Recipe == null || Recipe.Result == null || Recipe.Result.Length == 0)
            {
                return -1;
            }

            // The empty counter lets each result without a matching cell claim one free cell.
            var steps = int.MaxValue;
            var empty = Output.Count(f => f.IsEmpty());
            foreach (var result in Recipe.Result)
            {
                var output = GetOutputOrEmpty(result.Thing.Uid);
                // Returns -1 for a missing cell, a non-positive amount, or once every empty cell
                // is claimed.
                if (output == null || result.Amount < 1 || (output.IsEmpty() && --empty < 0))
                {
                    return -1;
                }

                // Stack size 20 holding 5 with amount 4 gives 15 / 4 = 3, and the smallest count
                // over all results is kept.
                var free = result.Item.StackSize - output.Quantity;
                steps = Math.Min(steps, free / result.Amount);
            }

            return steps > 0 ? steps : -1;
        }

        private void Produce(int count)
        {
            foreach (var result in Recipe.Result)
            {
                var output = GetOutputOrEmpty(result.Thing.Uid);
                if (output.IsEmpty())
                {
                    output.Set(result.Item, count * result.Amount, 0);
                }
                else
                {
                    output.Add(count * result.Amount);
                }
            }
        }

        private void Refresh()
        {
            Duration = Recipe != null ? Recipe.Duration : 0;
            var progress = Progress != null ? Progress.Value : 0;
            Estimaged = Duration - progress;
            Percentage = Duration > 0 ? (float)((double)progress / Duration) : 0f;
        }

        private Cell GetOutputOrEmpty(string uid)
        {
            // Takes a cell already holding the uid first, then the first empty cell, else null.
            return Output.FirstOrDefault(f => !f.IsEmpty() && f.Thing.Uid.Uid == uid)
                ?? Output.FirstOrDefault(f => f.IsEmpty());
        }
    }
}
