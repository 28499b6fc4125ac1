// Stand-in for the device's local notification service (the native plugin behind Push.Local.PushAndroidProvider):
// nothing is shown headless; each scheduled notification is written to the log and kept until it is cancelled.
// Open(id) is the user tapping a delivered notification: the plugin calls PUSHED_LOCAL on the "PushListener" object.
using System.Collections.Generic;
using UnityEngine;

namespace Services.Push
{
    public static class Notifications
    {
        public class Notification
        {
            public int Id;
            public string Title;
            public string Message;
            public long Delay;
            public long RepeatDelay;
            public int RepeatCount;
        }

        private static readonly SortedDictionary<int, Notification> _scheduled = new SortedDictionary<int, Notification>();

        public static IEnumerable<Notification> Scheduled => _scheduled.Values;

        public static void Schedule(int id, string title, string message, long delay, long repeatDelay, int repeatCount)
        {
            _scheduled[id] = new Notification { Id = id, Title = title, Message = message, Delay = delay, RepeatDelay = repeatDelay, RepeatCount = repeatCount };
            Debug.Log("[Push] " + id + " in " + delay + " s: " + title + " / " + message);
        }

        public static void Cancel(int id)
        {
            _scheduled.Remove(id);
        }

        public static void CancelAll()
        {
            _scheduled.Clear();
        }

        public static void Open(int id)
        {
            GameObject.Find("PushListener")?.SendMessage("PUSHED_LOCAL", id.ToString());
        }
    }
}
