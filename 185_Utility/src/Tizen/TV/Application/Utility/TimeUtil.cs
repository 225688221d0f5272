using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Application.Utility
{
    /// <summary>
    /// The TV's clock, read through the native time bridge (Interop.Internal): the current local
    /// time, whether the clock shows 24 hours, and local to UTC conversion.
    /// </summary>
    public static class TimeUtil
    {
        /// <summary>A broken-down time as the native bridge takes and returns it (C struct tm).</summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct TM
        {
            public int tm_sec;
            public int tm_min;
            public int tm_hour;
            public int tm_mday;
            /// <summary>Months since January, 0..11.</summary>
            public int tm_mon;
            /// <summary>Years since 1900.</summary>
            public int tm_year;
            public int tm_wday;
            public int tm_yday;
            public int tm_isdst;
        }

        /// <summary>The clock's modes (Interop.Internal.get_clock_mode); members come in with their callers.</summary>
        public enum ClockModeType
        {
        }

        /// <summary>The TV's time zones (Interop.Internal.get_time_zone); members come in with their callers.</summary>
        public enum TimeZoneType
        {
        }

        /// <summary>Daylight saving settings (Interop.Internal.get_dst_type); members come in with their callers.</summary>
        public enum DSTType
        {
        }

        /// <summary>The TV's current local time, to the second.</summary>
        public static DateTime CurrentTime
        {
            get
            {
                Interop.Internal.get_current_time(out int year, out int month, out int day, out int hour, out int min, out int sec);
                return new DateTime(year, month, day, hour, min, sec, DateTimeKind.Local);
            }
        }

        /// <summary>Whether the TV shows the time in 24 hours (else AM/PM).</summary>
        public static bool Support24Hour => Interop.Internal.flag_24hour_support();

        /// <summary>The UTC time of a local time of the TV's clock.</summary>
        public static DateTime ConvertToUtcTime(DateTime localTime)
        {
            var local = new TM
            {
                tm_year = localTime.Year - 1900,
                tm_mon = localTime.Month - 1,
                tm_mday = localTime.Day,
                tm_hour = localTime.Hour,
                tm_min = localTime.Minute,
                tm_sec = localTime.Second,
                tm_isdst = -1,
            };
            TM utc = Interop.Internal.convert_to_utctime(local);
            return new DateTime(utc.tm_year + 1900, utc.tm_mon + 1, utc.tm_mday, utc.tm_hour, utc.tm_min, utc.tm_sec, DateTimeKind.Utc);
        }
    }
}
