using System;

namespace Utilities
{
    public static class TimeStringFormatter
    {
        /// <summary>
        /// Formats a duration as hours, minutes and seconds, e.g. 01:05:09; the hours count on
        /// past 24. Negative spans count as zero.
        /// </summary>
        public static string GetTimeAsHoursMinutesSeconds(this TimeSpan timeSpan)
        {
            if (timeSpan < TimeSpan.Zero)
            {
                timeSpan = TimeSpan.Zero;
            }

            return string.Format("{0:00}:{1:00}:{2:00}", (int)timeSpan.TotalHours, timeSpan.Minutes, timeSpan.Seconds);
        }
    }
}
