/*
 * Wraps a push provider, always PushAndroidProvider, behind IPushController. Single pushes go out
 * with repeat delay 0 and count 1, and SendPushInHour turns a clock hour into a delay in seconds.
 */
using System;
using UnityEngine;

namespace Push.Local
{
    public class LocalPushController : IPushController
    {
        private readonly IPushProvider _provider;

        public LocalPushController(Action<int> onLocal, Action<string> onFirebase)
        {
            _provider = new PushAndroidProvider(onLocal, onFirebase);
         
        }

        public void SendPush(int id, string title, string message, long delay)
        {
            _provider.SendPush(id, title, message, delay, 0, 1);
        }

        public void SendRepeatPush(int id, string title, string message, long startDelay, long repeatDelay, int repeatCount)
        {
            _provider.SendPush(id, title, message, startDelay, repeatDelay, repeatCount);
        }

        public void SendPushInHour(int id, string title, string message, int hour)
        {
            // Seconds until the given hour today: hour 20 at 18:30:15 gives ((2*60-30)*60)-15 =
            // 5385. A past hour gives a negative value, and adding 86400 moves it to the same time
            // tomorrow.
            var delay = ((hour - DateTime.Now.Hour) * 60 - DateTime.Now.Minute) * 60 - DateTime.Now.Second;
            if (delay < 0)
                delay += 86400;
            _provider.SendPush(id, title, message, delay, 0, 1);
        }

        public void CancelPush(int id)
        {
            _provider.CancelPush(id);
        }

        public void CancelAllPush()
        {
            _provider.CancelAllPush();
        }
    }
}
