/*
 * Android push provider that forwards scheduling and cancelling to Notifications and routes clicks
 * back through a LocalPushListener created on a new GameObject.
 */
using System;
using Extentons.Bridge;
using Services.Push;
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
            // AddComponent runs Awake at once, so the listener's single-instance rule applies
            // before the callbacks are assigned.
            _listener = new GameObject("PushListener").AddComponent<LocalPushListener>();
            _listener.OnLocalPushClicked = onLocal;
            _listener.OnFirebasePushClicked = onFirebase;
        }

        public void SendPush(int id, string title, string message, long startDelay, long repeatDelay, int repeatCount)
        {
            Notifications.Schedule(id, title, message, startDelay, repeatDelay, repeatCount);
        }

        public void CancelPush(int id)
        {
            Notifications.Cancel(id);
        }

        public void CancelAllPush()
        {
            Notifications.CancelAll();
        }
    }
}
