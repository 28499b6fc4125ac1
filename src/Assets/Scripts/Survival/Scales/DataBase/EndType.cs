/*
 * Two end kinds; signal holds zero and is the default.
 */
namespace Survival.Scales.DataBase
{
    public enum EndType
    {
        signal,
        time
    }
}
