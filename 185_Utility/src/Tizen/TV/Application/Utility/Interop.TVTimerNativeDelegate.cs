/*
 * Declares the Cdecl callback signatures that native TVTimer invokes. Disabled-period enumeration
 * receives both TM bounds by reference plus the period id. Expiry and item enumeration receive a
 * raw item pointer and the registered userData.
 */
using System.Runtime.InteropServices;
using static Tizen.TV.Application.Utility.TimeUtil;

namespace Tizen.TV.Application.Utility
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void TVTimerNativeDisabledPeriodItemCallback(ref TM startDate, ref TM endDate, int periodId, global::System.IntPtr userData);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void TVTimerNativeExpiredCallback(global::System.IntPtr itemPointer, global::System.IntPtr userData);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void TVTimerNativeTimerItemCallback(global::System.IntPtr itemPointer, global::System.IntPtr userData);
}
