/*
 * Serializable inclusive integer range with a random pick and a copy.
 */
using System;

namespace Survival.Helpers
{
    [Serializable]
    public class Range
    {
        public int Min;
        public int Max;

        public Range(int min, int max)
        {
            Min = min;
            Max = max;
        }

        public int Random()
        {
            // Max + 1 makes Max reachable: a range of 2 to 4 yields 2, 3 or 4.
            return UnityEngine.Random.Range(Min, Max + 1);
        }

        public Range Clone()
        {
            return new Range(Min, Max);
        }
    }
}
