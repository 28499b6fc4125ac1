/*
 * Crafting station that turns input cells into output cells over time. Execute accumulates the
 * time delta in Progress. For every full recipe duration, Produce removes each consumed item from
 * input and then adds each result to output. The batch count is whatever CalculateSteps allows
 * from both input stock and output space. Each produced result is passed to the onCraft callback
 * with its item uid and quantity, and the batch is logged as one analytics event.
 */
using Survival.Models;
using Containers.Models;
using System;
using Acme.Analytics;
using System.Collections.Generic;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Spreadsheets.Stepables;

namespace Manufactures
{
	public class Manufacture : IManufacture
	{
		private readonly string _name;
		private readonly AnalyticsManager _analitics;
		private readonly Action<string, int> _onCraft;
		private int _oldAmount;

		public Manufacture(string name, AnalyticsManager analitics, Action<string, int> onCraft)
		{
			_name = name;
			_analitics = analitics;
			_onCraft = onCraft;
		}

		public long Estimaged => Duration - Progress.Value;

		public float Percentage => (float)((double)Progress.Value / (double)Duration);

		public int Duration => Recipe != null ? Recipe.Duration : 0;

		public StationRecipe Recipe { get; set; }

		public Cell[] Input { get; set; }

		public Cell[] Output { get; set; }

		public LongEntry Progress { get; set; }

		/// <summary>
		/// True only when every consumed item has a non-empty input cell holding at least one
		/// batch.
		/// </summary>
		private bool IsInputActual
		{
			get
			{
				foreach (var needy in Recipe.Consume)
				{
					var cell = GetInput(needy.Thing.Uid);
					if (cell == null)
						return false;
					if (cell.Quantity < needy.Amount)
						return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Results with no matching cell yet are skipped, so their space is treated as free.
		/// </summary>
		private bool IsOtputFit
		{
			get
			{
				foreach (var needy in Recipe.Result)
				{
					var cell = GetOutput(needy.Thing.Uid);
					if (cell == null)
						continue;
					if (cell.Quantity + needy.Amount > needy.Item.StackSize)
						return false;
				}
				return true;
			}
		}

		public int Execute(int delta)
		{
			var amount = CalculateSteps();
			// With missing input or no output room, nothing is made and the delta is returned
			// as-is without advancing Progress.
			if (amount < 0)
				return delta;
			// Defult(20+5)/20 = 1
			// 0/20 = 0
			// 30 / 20 = 1
			// 16/20 = 0
			var reverseSteps = (int)(delta + Progress.Value) / Recipe.Duration;
			if(reverseSteps >= amount)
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
			Progress.Value += delta;
			return delta;
		}

		private void Produce(int count)
		{
			// Input is removed before output is added, using the same batch count for both.
			RemoveInput(count);
			SetOutput(count);
		}

		private bool IsActual()
		{
			return IsInputActual && IsOtputFit;
		}

		public int CalculateSteps()
		{
			var needyAmounts = new int[Recipe.Consume.Length];
			var amounts = new List<int>();
			for (int i = 0; i < Recipe.Consume.Length; i++)
			{
				var needy = Recipe.Consume[i];
				var cell = GetInput(needy.Thing.Uid);
				if (cell == null)
					return -1;
				if (cell.Quantity < needy.Amount)
					return -1;
				// Batches each input can supply, for example 10 held with 3 per batch gives 3.
				needyAmounts[i] = cell.Quantity / needy.Amount;
			}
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
				foreach (var needyAmount in needyAmounts)
				{
					var resultedAmount = freeStack / result.Amount;
					// Every result is paired with every input's batch count. Example: free stack
					// 16 at 2 per batch gives 8, and with 3 input batches the fit is min(2 * 3, 8)
					// = 6.
					var fit = Math.Min(result.Amount * needyAmount, resultedAmount);
					amounts.Add(fit);
				}
			}

			var minNeedy = needyAmounts.Min();
			var minResult = amounts.Min();
			// The step count is the smaller of the scarcest input and the tightest result figure,
			// so in the example above it is min(3, 6) = 3.
			return Math.Min(minNeedy, minResult);
		}

		public void Reset()
		{
			Progress.Value = 0;
		}

		public bool RecipeIsActual()
		{
			// Recipe is checked first so IsInputActual never reads a null recipe.
			return Recipe != null && IsInputActual == true ? true : false;
		}

		private void SetOutput(int count)
		{
			if (count < 1)
				return;

			var analytics = new Dictionary<string, object>
						{
							{ "name", _name }
						};
			int itemCount = 1;
			foreach (var result in Recipe.Result)
			{
				var output = GetOutputOrEmpty(result.Thing.Uid);
				if (output == null)
					continue;
				var real = count * result.Amount;
				if (output.IsEmpty())
				{
					output.Set(result.Item, real, 0);
				}
				else
				{
					output.Add(real);
				}

				analytics.Add("item" + itemCount, result.Item.Uid.Uid);
				analytics.Add("quantity" + itemCount++, real.ToString());

				// Fires once per result, after that result's cell is updated.
				_onCraft.Invoke(result.Item.Uid.Uid, real);
			}

			_analitics.Event("game.craft.item.station", analytics);
		}

		private void RemoveInput(int count)
		{
			foreach (var needy in Recipe.Consume)
			{
				var cell = GetInput(needy.Thing.Uid);
				if (cell == null)
					continue;
				// Takes count batches from the first non-empty cell holding the item. Items with
				// no such cell are skipped.
				cell.Remove(count * needy.Amount);
			}
		}

		private Cell GetInput(string uid)
		{
			return Input.FirstOrDefault((f) =>
			{
				if (f.IsEmpty())
					return false;
				return f.Thing.Uid.Uid == uid;
			});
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
			var cell = Output.FirstOrDefault((f) =>
			{
				if (f.IsEmpty())
					return false;
				return f.Thing.Uid.Uid == uid;
			});
			if (cell == null)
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
