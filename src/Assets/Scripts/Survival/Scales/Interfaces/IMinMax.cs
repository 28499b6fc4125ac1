/*
 * Name with int Max and Min; ICharacteristic and ICharacteristicRange extend it.
 */
namespace Survival.Scales.Interfaces
{
    public interface IMinMax
    {
        string Name { get; }
        int Max { get; }
        int Min { get; }
    }
}
