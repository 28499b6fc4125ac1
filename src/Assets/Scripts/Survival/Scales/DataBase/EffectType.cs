/*
 * Six lowercase effect kinds; to holds zero and is the default.
 */
namespace Survival.Scales.DataBase
{
    public enum EffectType
    {
        to,
        up,
        down,
        maxLimit,
        minLimit,
        increment
    }
}
