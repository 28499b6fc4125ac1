/*
 * Explicit ids 201 to 206, the same values as PushId.
 */
namespace Push.Local
{
    public enum LocalPushIDs
    {
        First = 201,
        Second = 202,
        Third = 203,
        Fourth = 204,
        Fifth = 205,
        Sixth = 206
    }
}
