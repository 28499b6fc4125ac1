/*
 * Declares IManufacture's recipe, cell and progress data as auto-properties. Estimaged, Percentage
 * and Duration have private setters, so outside code can only read them.
 */
using Survival.Models;
using Containers.Models;
using System;
using Acme.Analytics;
using Manufactures;
using Spreadsheets.Stepables;

namespace Manufactures
{
    public partial class DropContainer : IManufacture
    {
        public StationRecipe Recipe { get; set; }

        public Cell[] Input { get; set; }

        public Cell[] Output { get; set; }

        public Survival.Models.LongEntry Progress { get; set; }

        public long Estimaged { get; private set; }

        public float Percentage { get; private set; }

        public int Duration { get; private set; }
    }
}
