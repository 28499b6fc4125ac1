/*
 * Turns a count of seconds into a clock string.
 */
namespace Acme.Utils
{
    public static class TimeUtil
    {
        // "1:02:03" with hours, "02:03" without; negative times show as "00:00".
        public static string GetHMSFromSecons(long seconds)
        {
            if (seconds < 0)
            {
                seconds = 0;
            }
            // 3723 gives 1 hour, 2 minutes, 3 seconds, "1:02:03"; 125 gives "02:05"; hours are
            // neither padded nor capped at 24.
            var hours = seconds / 3600;
            var minutes = seconds / 60 % 60;
            var secs = seconds % 60;
            return hours > 0
                ? string.Format("{0}:{1:00}:{2:00}", hours, minutes, secs)
                : string.Format("{0:00}:{1:00}", minutes, secs);
        }
    }
}
