using System;

namespace Plugins.Extensions.Acme.Utils
{
    public static class Cost
    {
        public const int SecondsPerDublon = 60;

        // Dublons to skip a wait: one per started minute that remains, nothing when no time remains.
        public static int GetInt(double seconds)
        {
            if (seconds <= 0)
            {
                return 0;
            }
            return (int)Math.Ceiling(seconds / SecondsPerDublon);
        }
    }
}
