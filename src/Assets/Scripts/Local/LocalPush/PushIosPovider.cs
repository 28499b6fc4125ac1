/*
 * IPushProvider whose methods are all empty, so sends and cancels do nothing; the constructor
 * calls the empty Initialize.
 */
using UnityEngine;

namespace Push.Local
{
    public class PushIosPovider : IPushProvider
    {
        public PushIosPovider()
        {
            Initialize();
        }
    
        public void SendPush(int id, string title, string message, long startDelay, long repeatDelay, int repeatCount)
        {
        }

        public void CancelPush(int id)
        {
        }

        public void CancelAllPush()
        {
        }

        public void Initialize()
        {
        }
    }
}
