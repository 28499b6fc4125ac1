/*
 * Implements ILocalPush with every method body empty, so sending or cancelling through it has no
 * effect. The constructor only creates an EditorBridge and keeps it in _bridge. ID_COUNT is
 * declared here but is not read by any shown method.
 */
using Extentons.Bridge;
using UnityEngine;

namespace Push.Local
{
    public class LocalPushAndroidProvider : ILocalPush
    {
        const int ID_COUNT = 25;
        private readonly INativeBridge _bridge;
        
        public LocalPushAndroidProvider()
        {
            _bridge = new EditorBridge();
        }

        public void SendPush(LocalPushIDs id, string title, string message, long delay)
        {
           
        }

        public void SendPush(int id, string title, string message, long delay)
        {
           
                
        }

        

        public void SendRepeatPush(LocalPushIDs id, string title, string message, long startDelay, long repeatDelay)
        {
           
        }

        public void SendPushInHour(LocalPushIDs id, string title, string message, int hour)
        {
            
        }

        public void CancelPush(LocalPushIDs id)
        {
            
        }

        public void CancelPush(int id)
        {
         
        }

        public void CancelAllPush()
        {
          
        }
    }
}
