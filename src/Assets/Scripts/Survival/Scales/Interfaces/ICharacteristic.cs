/*
 * Extends IMinMax with an int Value, the current Interval and Change taking ChangesData.
 */
using Survival.Scales.Characteristics;

namespace Survival.Scales.Interfaces
{
    public interface ICharacteristic : IMinMax
    {
        int Value { get; }
        Interval CurrentState { get; }

        void Change(ChangesData data);
    }
}
