using System;
using Extentons.Bridge;
using UnityEngine;
using UnityEngine.UI;

namespace Push.Local
{
    public class PushAndroidProvider : IPushProvider
    {
     
        private readonly LocalPushListener _listener;
        private readonly INativeBridge _bridge;
     

        public PushAndroidProvider(Action<int> onLocal, Action<string> onFirebase)
        {
          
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
    }
}
