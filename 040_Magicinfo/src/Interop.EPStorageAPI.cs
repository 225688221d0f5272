/*
 * Declares the managed entry points into the native storage event library, and every one loads
 * from the same absolute library path. Callers subscribe with a callback and get back an opaque
 * handle, which is later passed to unsubscribe. Inside the callback, the event pointer goes to the
 * event accessors to get its type and device. A device list is walked with a first/next pair and
 * then destroyed, while single device pointers are read through the getters and destroyed on their
 * own. Native objects and strings come back as IntPtr, so the caller handles conversion and
 * release.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.TV.Service.Magicinfo.EpEventManagerInterface;

internal static partial class Interop
{
    internal static partial class EPStorageAPI
    {
        [DllImport(Interop.Libraries.EPSTORAGEAPI_SO)]
        internal static extern int ep_storage_api_support();

        /// <summary>
        /// The delegate is marshalled to a native function pointer, and the runtime keeps it alive
        /// only for this call. The caller must therefore hold a reference for as long as the
        /// subscription lasts.
        /// </summary>
        [DllImport(Interop.Libraries.EPSTORAGEAPI_SO, CallingConvention=CallingConvention.Cdecl)]
        internal static extern IntPtr ep_storage_subscribe_event(StorageCallBackDelegate callback, IntPtr userdata);

        /// <summary>
        /// The handle is passed by reference, which hands its address to native code so it can
        /// update the caller's variable.
        /// </summary>
        [DllImport(Interop.Libraries.EPSTORAGEAPI_SO)]
        internal static extern void ep_storage_unsubscribe_event(ref IntPtr handle);

        [DllImport(Interop.Libraries.EPSTORAGEAPI_SO)]
        internal static extern int ep_storage_is_usb_ready();

        [DllImport(Interop.Libraries.EPSTORAGEAPI_SO)]
        internal static extern uint ep_storage_get_usb_count();

        [DllImport(Interop.Libraries.EPSTORAGEAPI_SO)]
        internal static extern IntPtr ep_storage_get_usb_by_path([MarshalAs(UnmanagedType.LPStr)] string path);

        /// <summary>
        /// Returns a string pointer as IntPtr rather than string, so the marshaller does not free
        /// native memory; callers convert it themselves.
        /// </summary>
        [DllImport(Interop.Libraries.EPSTORAGEAPI_SO, CharSet=CharSet.Ansi)]
        internal static extern IntPtr ep_storage_get_path_by_usb_id([MarshalAs(UnmanagedType.LPStr)] string usbId);

        [DllImport(Interop.Libraries.EPSTORAGEAPI_SO, CharSet=CharSet.Ansi)]
        internal static extern IntPtr ep_storage_get_usb_id_by_path([MarshalAs(UnmanagedType.LPStr)] string path);

        [DllImport(Interop.Libraries.EPSTORAGEAPI_SO)]
        internal static extern void ep_storage_umount_by_usb_id([MarshalAs(UnmanagedType.LPStr)] string usbId);

        [DllImport(Interop.Libraries.EPSTORAGEAPI_SO)]
        internal static extern IntPtr ep_storage_get_selected_usb();

        [DllImport(Interop.Libraries.EPSTORAGEAPI_SO)]
        internal static extern IntPtr ep_storage_get_usb_list();

        [DllImport(Interop.Libraries.EPSTORAGEAPI_SO, CharSet=CharSet.Ansi)]
        internal static extern IntPtr ep_storage_replace_path_to_usb_id([MarshalAs(UnmanagedType.LPStr)] string path);

        [DllImport(Interop.Libraries.EPSTORAGEAPI_SO, CharSet=CharSet.Ansi)]
        internal static extern IntPtr ep_storage_replace_usb_id_to_path([MarshalAs(UnmanagedType.LPStr)] string IDpath);

        [DllImport(Interop.Libraries.EPSTORAGEAPI_SO)]
        internal static extern int ep_storage_is_same_usb_device(IntPtr l, IntPtr r);

        [DllImport(Interop.Libraries.EPSTORAGEAPI_SO)]
        internal static extern int ep_storage_is_usb_id_path([MarshalAs(UnmanagedType.LPStr)] string path);

        [DllImport(Interop.Libraries.EPSTORAGEAPI_SO)]
        internal static extern int ep_storage_is_usb_device_path([MarshalAs(UnmanagedType.LPStr)] string path);

        [DllImport(Interop.Libraries.EPSTORAGEAPI_SO, CharSet=CharSet.Ansi)]
        internal static extern IntPtr ep_storage_get_usb_path(IntPtr usb);

        [DllImport(Interop.Libraries.EPSTORAGEAPI_SO, CharSet=CharSet.Ansi)]
        internal static extern IntPtr ep_storage_get_usb_id(IntPtr usb);

        [DllImport(Interop.Libraries.EPSTORAGEAPI_SO, CharSet=CharSet.Ansi)]
        internal static extern IntPtr ep_storage_get_usb_name(IntPtr usb);

        [DllImport(Interop.Libraries.EPSTORAGEAPI_SO)]
        internal static extern int ep_storage_get_usb_partition_id(IntPtr usb);

        [DllImport(Interop.Libraries.EPSTORAGEAPI_SO)]
        internal static extern void ep_storage_destroy_usb(ref IntPtr usb);

        /// <summary>
        /// Starts a walk over a list from ep_storage_get_usb_list; the next call takes only the
        /// list pointer, so the list holds the position.
        /// </summary>
        [DllImport(Interop.Libraries.EPSTORAGEAPI_SO)]
        internal static extern IntPtr ep_storage_get_usb_info_first(IntPtr usbList);

        [DllImport(Interop.Libraries.EPSTORAGEAPI_SO)]
        internal static extern IntPtr ep_storage_get_usb_info_next(IntPtr usbList);

        /// <summary>
        /// Frees the list after the walk; the ref lets native code update the caller's pointer.
        /// </summary>
        [DllImport(Interop.Libraries.EPSTORAGEAPI_SO)]
        internal static extern void ep_storage_destroy_usb_list(ref IntPtr usbList);

        /// <summary>
        /// Takes the event_data pointer a StorageCallBackDelegate receives and returns that event's
        /// device as an opaque pointer.
        /// </summary>
        [DllImport(Interop.Libraries.EPSTORAGEAPI_SO)]
        internal static extern IntPtr ep_storage_get_event_usb(IntPtr nativeEvent);

        /// <summary>
        /// The native int maps straight onto man_ep_storage_event_e, so values outside its members
        /// pass through unchanged.
        /// </summary>
        [DllImport(Interop.Libraries.EPSTORAGEAPI_SO)]
        internal static extern man_ep_storage_event_e ep_storage_get_event_type(IntPtr nativeEvent);
    }
}
