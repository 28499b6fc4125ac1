/*
 * Contract holding a StationRecipe, Input and Output Cell arrays and a LongEntry progress, with an
 * Execute taking and returning an int, Reset, and step and recipe checks.
 */
using Containers.Models;
using Survival.Models;

namespace Manufactures
{
    public interface IManufacture
    {
        StationRecipe Recipe { get; set; }
        Cell[] Input { get; set; }
        Cell[] Output { get; set; }
        LongEntry Progress { get; set; }
        long Estimaged { get; }
        float Percentage { get; }
        int Duration { get; }

        int Execute(int delta);
        void Reset();
        bool RecipeIsActual();
        int CalculateSteps();
    }
}
