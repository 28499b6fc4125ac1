/*
 * Holds 201 to 206 like LocalPushIDs, so casts between them keep member names.
 */
namespace Push.Local
{
    public enum PushId
    {
        First = 201,
        Second = 202,
        Third = 203,
        Fourth = 204,
        Fifth = 205,
        Sixth = 206
    }
}
