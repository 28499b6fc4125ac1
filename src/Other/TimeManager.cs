using System;

namespace Other
{
    // Time helpers for the analytics of windows: how long a window stayed open.
    public static class TimeManager
    {
        public static DateTime LastWindowOpened { get; private set; } = DateTime.Now;

        // Seconds rounded to whole seconds, never below zero.
        public static int RoundTime(double seconds)
        {
            return seconds <= 0 ? 0 : (int)Math.Round(seconds, MidpointRounding.AwayFromZero);
        }

        public static void OpenWindow()
        {
            LastWindowOpened = DateTime.Now;
        }
    }
}
