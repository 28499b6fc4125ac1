/*
 * Int-id push contract; its repeat send adds a repeatCount, and SendPushInHour takes an int hour.
 */
namespace Push.Local
{
    public interface IPushController
    {
        void SendPush(int id, string title, string message, long delay);
        void SendRepeatPush(int id, string title, string message, long startDelay, long repeatDelay, int repeatCount);
        void SendPushInHour(int id, string title, string message, int hour);
        void CancelPush(int id);
        void CancelAllPush();
    }
}
