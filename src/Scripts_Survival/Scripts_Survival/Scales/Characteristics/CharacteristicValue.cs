/*
 * Integer characteristic with no bounds: Change adds the incoming amount to Value without any
 * clamping. Min and Max both report the current Value, so a range check against them sees a
 * zero-width range at the present value. It has no interval state, so CurrentState is always null.
 */
using System;
using Survival.Scales.DataBase;
using Survival.Scales.Interfaces;
using UnityEngine;


namespace Survival.Scales.Characteristics
{
    [Serializable]
    public class CharacteristicValue : ICharacteristic, IMinMax
    {
        public CharacteristicValue(string name, int value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }
        /// <summary>
        /// Both bounds follow Value, e.g. after Value becomes 7, Min and Max are 7 too.
        /// </summary>
        public int Max => Value;
        public int Min => Value;
        public int Value { get; private set; }
        
        public Interval CurrentState => null;

        /// <summary>
        /// e.g. Value 10 with an increment of -3 gives 7; the result is never limited.
        /// </summary>
        private void IncValue(int increment)
        {
            Value += increment;
        }

        public void Change(ChangesData data)
        {
            // Only the amount is used; the type, goal and source in the data are ignored.
            IncValue(data.Value);
        }
    }
}
