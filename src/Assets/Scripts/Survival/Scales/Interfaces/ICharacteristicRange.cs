/*
 * Extends IMinMax with a State call returning a string.
 */
namespace Survival.Scales.Interfaces
{
    public interface ICharacteristicRange : IMinMax
    {
        string State();
    }
}
