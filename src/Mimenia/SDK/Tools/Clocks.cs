using System;
using UnityEngine;

namespace Mimenia.SDK.Tools
{
    /// <summary>
    /// Game time in whole seconds since 1970 (UTC). It runs with the engine's clock, so it advances
    /// only while the game does; setting it moves the clock to that moment.
    /// </summary>
    public static class Clocks
    {
        private static long offset = ToTime(DateTime.UtcNow);

        public static long time
        {
            get { return offset + (long) Time.time; }
            set { offset = value - (long) Time.time; }
        }

        public static long ToTime(DateTime _date)
        {
            return (long) (_date.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        /// <summary>
        /// The two largest units: 3725 gives "1h 2m", 65 gives "1m 5s".
        /// </summary>
        public static string SecToTime(long _seconds)
        {
            var span = TimeSpan.FromSeconds(Math.Max(_seconds, 0));
            if (span.TotalDays >= 1)
                return (int) span.TotalDays + "d " + span.Hours + "h";
            if (span.TotalHours >= 1)
                return span.Hours + "h " + span.Minutes + "m";
            if (span.TotalMinutes >= 1)
                return span.Minutes + "m " + span.Seconds + "s";
            return span.Seconds + "s";
        }

        /// <summary>
        /// Part of a second counts as a whole one.
        /// </summary>
        public static string SecToTime(float _seconds)
        {
            return SecToTime((long) Math.Ceiling(_seconds));
        }

        public static string SecToTimeWithoutLetters(long _seconds)
        {
            var span = TimeSpan.FromSeconds(Math.Max(_seconds, 0));
            return ((int) span.TotalHours).ToString("00") + ":" + span.Minutes.ToString("00") + ":" + span.Seconds.ToString("00");
        }
    }
}
