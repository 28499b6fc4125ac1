using System;

namespace Other
{
    // Time helpers for the analytics of windows: how long a window stayed open.
    public static class TimeManager
    {
        // Seconds rounded to whole seconds, never below zero.
        public static int RoundTime(double seconds)
        {
            return seconds <= 0 ? 0 : (int)Math.Round(seconds, MidpointRounding.AwayFromZero);
        }

        // The map marks a window's opening; each window keeps its own opening time, so nothing is kept here.
        public static void OpenWindow()
        {
        }
    }
}
