/*
 * Declares the native TIM library entry points and the callback signatures the library calls back
 * into, all with the C calling convention. Every native function returns an int, which callers
 * cast to Definition.Error. Each callback gets back the userData pointer it was registered with,
 * and every call here passes IntPtr.Zero. DeviceInfoStruct mirrors a native device record field by
 * field.
 */
using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Connectivity.TIM
{
    internal static class Interop
    {
        internal static class Libraries
        {
            /// <summary>
            /// An absolute path, so the loader opens this exact file and does not search the
            /// library paths.
            /// </summary>
            public const string LibTim = "/usr/lib/libcapi-tim-service-tv.so.0";
        }

        internal static class LibTIM
        {
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void DeviceFoundCallback([MarshalAs(UnmanagedType.LPStr)] string deviceInfo, IntPtr userData);

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void RequestIntiatingResultCallback(int result, IntPtr userData);

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void StateChangedCallback(int State, IntPtr userData);

            [DllImport(Libraries.LibTim, EntryPoint = "tim_create_service")]
            internal static extern int CreateService(out IntPtr handle, [MarshalAs(UnmanagedType.LPStr)] string service_name, StateChangedCallback callback, IntPtr userData);

            [DllImport(Libraries.LibTim, EntryPoint = "tim_destroy_service")]
            internal static extern int DestroyService(IntPtr handle);

            [DllImport(Libraries.LibTim, EntryPoint = "tim_start_scan_with_serialization")]
            internal static extern int StartScan(IntPtr handle, DeviceFoundCallback callback, IntPtr userData);

            [DllImport(Libraries.LibTim, EntryPoint = "tim_stop_scan")]
            internal static extern int StopScan(IntPtr handle);

            [DllImport(Libraries.LibTim, EntryPoint = "tim_request_initiating")]
            internal static extern int RequestInitiating(IntPtr handle, [MarshalAs(UnmanagedType.LPStr)] string address, RequestIntiatingResultCallback callback, IntPtr userData);

            [DllImport(Libraries.LibTim, EntryPoint = "tim_request_initiating_with_extra_data")]
            internal static extern int RequestInitiating(IntPtr handle, [MarshalAs(UnmanagedType.LPStr)] string address, [MarshalAs(UnmanagedType.LPStr)] string extraData, RequestIntiatingResultCallback callback, IntPtr userData);

            [DllImport(Libraries.LibTim, EntryPoint = "tim_start_advertise")]
            internal static extern int StartAdvertise(IntPtr handle, int interval);

            [DllImport(Libraries.LibTim, EntryPoint = "tim_stop_advertise")]
            internal static extern int StopAdvertise(IntPtr handle);
        }
    }

    /// <summary>
    /// A C# struct has sequential layout by default, so the field order must match the native
    /// record. Each string marshals as an ANSI C string pointer.
    /// </summary>
    internal struct DeviceInfoStruct
    {
        [MarshalAs(UnmanagedType.LPStr)]
        internal string Name;
        [MarshalAs(UnmanagedType.LPStr)]
        internal string Address;
        [MarshalAs(UnmanagedType.LPStr)]
        internal string UniqueID;
        [MarshalAs(UnmanagedType.LPStr)]
        internal string ExtraData;
        internal int RSSI;
    }
}
