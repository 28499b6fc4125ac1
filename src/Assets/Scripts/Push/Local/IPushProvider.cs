/*
 * One send with start delay, repeat delay and repeat count, plus cancels.
 */
namespace Push.Local
{
    public interface IPushProvider
    {
        void SendPush(int id, string title, string message, long startDelay, long repeatDelay, int repeatCount);
        void CancelPush(int id);
        void CancelAllPush();
    }
}
