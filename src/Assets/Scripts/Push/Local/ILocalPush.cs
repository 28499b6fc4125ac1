/*
 * Local push scheduling contract: sends keyed by a LocalPushIDs or an int id with a long delay, a
 * repeating send, a send at an int hour, and cancels.
 */
namespace Push.Local
{
    public interface ILocalPush
    {
        void SendPush(LocalPushIDs id, string title, string message, long delay);
        void SendPush(int id, string title, string message, long delay);
        /// <summary>
        /// Takes no repeatCount, unlike IPushController and IPushProvider.
        /// </summary>
        void SendRepeatPush(LocalPushIDs id, string title, string message, long startDelay, long repeatDelay);
        void SendPushInHour(LocalPushIDs id, string title, string message, int hour);
        void CancelPush(LocalPushIDs id);
        void CancelPush(int id);
        void CancelAllPush();
    }
}
