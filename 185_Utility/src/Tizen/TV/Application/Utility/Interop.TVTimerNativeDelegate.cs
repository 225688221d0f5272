using System.Runtime.InteropServices;
using static Tizen.TV.Application.Utility.TimeUtil;

namespace Tizen.TV.Application.Utility
{
    /// <summary>
    /// The TM values are valid only during the callback. Copy them before keeping them.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void TVTimerNativeDisabledPeriodItemCallback(ref TM startDate, ref TM endDate, int periodId, System.IntPtr userData);

    /// <summary>
    /// itemPointer is a native timer owned by native code. Wrap it without owning it.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void TVTimerNativeExpiredCallback(System.IntPtr itemPointer, System.IntPtr userData);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void TVTimerNativeTimerItemCallback(System.IntPtr itemPointer, System.IntPtr userData);
}
