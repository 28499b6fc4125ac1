/*
 * Day and night states; None holds zero and is the default.
 */
namespace Other.Enums
{
    public enum DayState
    {
        None,
        Day,
        Night
    }
}
