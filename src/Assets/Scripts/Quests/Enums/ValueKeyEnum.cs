/*
 * Four value keys; Total holds zero and is the default.
 */
namespace Quests.Enums
{
    public enum ValueKeyEnum
    {
        Total,
        Average,
        Count,
        Last
    }
}
