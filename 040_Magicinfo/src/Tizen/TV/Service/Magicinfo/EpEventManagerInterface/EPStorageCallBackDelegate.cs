/*
 * Callback signature native code invokes with an event pointer and the subscriber's userdata.
 */
using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Service.Magicinfo.EpEventManagerInterface
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void StorageCallBackDelegate(IntPtr event_data, IntPtr userdata);
}
