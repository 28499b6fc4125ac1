using Survival.Scales.Interfaces;
using UnityEngine;

namespace Survival.Scales.Characteristics
{
    /// <summary>
    /// (Interval) – класс, хранящий имя и границы min и max
    /// </summary>
    public class Interval : IMinMax
    {
        public Interval(string name, int min, int max)
        {
            Min = min;
            Max = max;
            Name = name;
        }

        /// <summary>
        /// название состояния
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Setters are protected so CharacteristicScale can move bounds for limit effects; Name
        /// never changes after construction.
        /// </summary>
        public int Max { get; protected set; }
        public int Min { get; protected set; }
    }
}
