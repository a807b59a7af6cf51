using System;

namespace Com.Viperstudio.Utils
{
    public static class DateUtil
    {
        /// <summary>
        /// The next date after today that falls on the given weekday, at the given hour; on a
        /// Thursday, FutureDay(DayOfWeek.Thursday, 19) is next week's Thursday at 19:00.
        /// </summary>
        public static DateTime FutureDay(DayOfWeek day, int hour)
        {
            var today = DateTime.Today;
            var days = ((int)day - (int)today.DayOfWeek + 6) % 7 + 1;
            return today.AddDays(days).AddHours(hour);
        }
    }
}
