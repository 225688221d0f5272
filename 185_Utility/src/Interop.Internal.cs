/*
 * Exposes the native TimeUtil bridge to managed code: calendar helpers, reads of the current time,
 * manual setting of time and date, and getters and setters for clock mode, time zone and DST. It
 * also converts between epoch seconds and the broken-down TM structure. Each entry is a direct
 * Cdecl call with no managed logic, so argument checks and error handling belong to callers and
 * the native side. TM, ClockModeType, TimeZoneType and DSTType come from TimeUtil through the
 * using static directive and must match the native layouts and values.
 */
using System.Runtime.InteropServices;

using static Tizen.TV.Application.Utility.TimeUtil;

internal static partial class Interop
{
    internal static partial class Internal
    {
        [DllImport(Libraries.TimeUtil, EntryPoint = "get_week_day", CallingConvention = CallingConvention.Cdecl)]
        public extern static int get_week_day(int year, int month, int day);

        /// <summary>
        /// By default a bool return is marshalled as a 4-byte integer, where any nonzero value
        /// becomes true; the same applies to every bool in this class.
        /// </summary>
        [DllImport(Libraries.TimeUtil, EntryPoint = "is_leap_year", CallingConvention = CallingConvention.Cdecl)]
        public extern static bool is_leap_year(int nYear);

        [DllImport(Libraries.TimeUtil, EntryPoint = "flag_24hour_support", CallingConvention = CallingConvention.Cdecl)]
        public extern static bool flag_24hour_support();

        [DllImport(Libraries.TimeUtil, EntryPoint = "get_linux_time", CallingConvention = CallingConvention.Cdecl)]
        public extern static ulong get_linux_time();

        /// <summary>
        /// The six date and time parts come back through out parameters, and the int return is kept
        /// apart from them.
        /// </summary>
        [DllImport(Libraries.TimeUtil, EntryPoint = "get_current_time", CallingConvention = CallingConvention.Cdecl)]
        public extern static int get_current_time(out int nYear, out int nMonth, out int nDay, out int nHour, out int nMin, out int nSecons);

        [DllImport(Libraries.TimeUtil, EntryPoint = "get_current_time_raw", CallingConvention = CallingConvention.Cdecl)]
        public extern static uint get_current_time_raw();

        [DllImport(Libraries.TimeUtil, EntryPoint = "get_time_offset", CallingConvention = CallingConvention.Cdecl)]
        public extern static int get_time_offset();

        /// <summary>
        /// TM is returned by value, so its managed layout must be blittable and identical to the
        /// native struct, or the fields arrive shifted.
        /// </summary>
        [DllImport(Libraries.TimeUtil, EntryPoint = "convert_to_localtime", CallingConvention = CallingConvention.Cdecl)]
        public extern static TM convert_to_localtime(uint utcSecound);

        [DllImport(Libraries.TimeUtil, EntryPoint = "convert_to_utctime", CallingConvention = CallingConvention.Cdecl)]
        public extern static TM convert_to_utctime(TM localTime);

        [DllImport(Libraries.TimeUtil, EntryPoint = "get_clock_mode", CallingConvention = CallingConvention.Cdecl)]
        public extern static ClockModeType get_clock_mode();

        [DllImport(Libraries.TimeUtil, EntryPoint = "set_clock_mode", CallingConvention = CallingConvention.Cdecl)]
        public extern static bool set_clock_mode(ClockModeType eClockMode);

        [DllImport(Libraries.TimeUtil, EntryPoint = "set_manual_time", CallingConvention = CallingConvention.Cdecl)]
        public extern static bool set_manual_time(int hour, int min, int sec);

        [DllImport(Libraries.TimeUtil, EntryPoint = "set_manual_date", CallingConvention = CallingConvention.Cdecl)]
        public extern static bool set_manual_date(int year, int month, int day);

        [DllImport(Libraries.TimeUtil, EntryPoint = "last_day", CallingConvention = CallingConvention.Cdecl)]
        public extern static int last_day(int year, int month);

        [DllImport(Libraries.TimeUtil, EntryPoint = "check_valid_date", CallingConvention = CallingConvention.Cdecl)]
        public extern static bool check_valid_date(int year, int month, int day);

        [DllImport(Libraries.TimeUtil, EntryPoint = "get_time_zone", CallingConvention = CallingConvention.Cdecl)]
        public extern static TimeZoneType get_time_zone();

        [DllImport(Libraries.TimeUtil, EntryPoint = "set_time_zone", CallingConvention = CallingConvention.Cdecl)]
        public extern static bool set_time_zone(TimeZoneType eTimeZone);

        [DllImport(Libraries.TimeUtil, EntryPoint = "flag_time_zone_support", CallingConvention = CallingConvention.Cdecl)]
        public extern static bool flag_time_zone_support();

        [DllImport(Libraries.TimeUtil, EntryPoint = "flag_time_zone_mode_support", CallingConvention = CallingConvention.Cdecl)]
        public extern static bool flag_time_zone_mode_support();

        [DllImport(Libraries.TimeUtil, EntryPoint = "flag_dst_support", CallingConvention = CallingConvention.Cdecl)]
        public extern static bool flag_dst_support();

        [DllImport(Libraries.TimeUtil, EntryPoint = "get_dst_type", CallingConvention = CallingConvention.Cdecl)]
        public extern static DSTType get_dst_type();

        [DllImport(Libraries.TimeUtil, EntryPoint = "set_dst_type", CallingConvention = CallingConvention.Cdecl)]
        public extern static bool set_dst_type(DSTType eDSTType);

        [DllImport(Libraries.TimeUtil, EntryPoint = "flag_dst", CallingConvention = CallingConvention.Cdecl)]
        public extern static bool flag_dst();

        /// <summary>
        /// The caller allocates at least len bytes of unmanaged memory, passes the pointer, reads
        /// the result back from it afterwards and remains responsible for freeing it.
        /// </summary>
        [DllImport(Libraries.TimeUtil, EntryPoint = "get_network_timestamp", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public extern static bool get_network_timestamp([In, Out] System.IntPtr timestamp, int len);

        [DllImport(Libraries.TimeUtil, EntryPoint = "reset_current_time", CallingConvention = CallingConvention.Cdecl)]
        public extern static bool reset_current_time();

        /// <summary>
        /// The native side writes a TM into the memory at my_tm, so that pointer must reference at
        /// least as many bytes as the marshalled size of TM.
        /// </summary>
        [DllImport(Libraries.TimeUtil, EntryPoint = "unsigned_gmtime_r", CallingConvention = CallingConvention.Cdecl)]
        public extern static void unsigned_gmtime_r(uint ulUTCSeconds, [In, Out] System.IntPtr my_tm);

        [DllImport(Libraries.TimeUtil, EntryPoint = "unsiged_timegm", CallingConvention = CallingConvention.Cdecl)]
        public extern static uint unsiged_timegm(ref TM my_tm);

        /// <summary>
        /// For a string return, the marshaller copies the native ANSI text into a managed string
        /// and then frees the returned pointer, so that pointer must be one the runtime may free.
        /// </summary>
        [DllImport(Libraries.TimeUtil, EntryPoint = "get_date_time_string", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public extern static string get_date_time_string(uint ulEpochSeconds, int type, bool bFullFormat);
    }
}
