/*
 * Gives the app its current date and time as the system clock plus one shared static offset, so
 * every caller sees the same shifted clock and moving it changes the clock for all of them at
 * once.
 */
using System;

namespace Ralsarex.ZalviDex.Services
{
    /// <summary>
    /// All dates go through diff, which AdvanceDays and AdvanceHours move forward (the debug clock)
    /// and Reset sets back to zero.
    /// </summary>
    public static class CalendarService
    {
        private static TimeSpan diff = new TimeSpan(0);

        public static DateTime Today
        {
            get
            {
                // The offset is added before truncation, so hours can roll Today over: at 22:00
                // after AdvanceHours(3), Today is already tomorrow.
                return DateTime.Now.Add(diff).Date;
            }
        }

        public static DateTime Now
        {
            get
            {
                return DateTime.Now.Add(diff);
            }
        }

        /// <summary>
        /// Compares only year, month and day against the shifted Today, so the time part of date
        /// has no effect.
        /// </summary>
        public static bool IsToday(DateTime date)
        {
            if (date.Year == Today.Year)
            {
                if (date.Month == Today.Month)
                {
                    if (date.Day == Today.Day)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public static bool IsYesterday(DateTime date)
        {
            // AddDays handles month and year edges: on 1 March this matches the last day of
            // February.
            var yesterday = Today.AddDays(-1);
            if (date.Year == yesterday.Year)
            {
                if (date.Month == yesterday.Month)
                {
                    if (date.Day == yesterday.Day)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public static void AdvanceDays(int days)
        {
            diff = diff.Add(TimeSpan.FromDays(days));
        }

        public static void AdvanceHours(int hours)
        {
            diff = diff.Add(TimeSpan.FromHours(hours));
        }

        public static void Reset()
        {
            diff = new TimeSpan(0);
        }
    }
}
