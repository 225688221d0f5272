/*
 * Turns a native storage event pointer into managed data. GetEventType asks the interop layer for
 * the event kind. GetEventUSB reads the USB info handle attached to the event and copies its name,
 * id, mount path and partition index into the caller's UsbInfo. Strings are copied through a local
 * UTF-8 reader that does not free the native memory.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using static Interop;
using PlatformStorageAPI = Interop.EPStorageAPI;


namespace Tizen.TV.Service.Magicinfo.EpEventManagerInterface
{
    public struct CallBackEventData
    {
        public static man_ep_storage_event_e GetEventType(IntPtr event_data)
        {
            // The unknown value is only a default; the native result on the next line always
            // replaces it.
            man_ep_storage_event_e nEventType = man_ep_storage_event_e.EP_STORAGE_UNKNOWN_EVENT;

	    nEventType = PlatformStorageAPI.ep_storage_get_event_type(event_data);
            return nEventType;
        }

        public static bool GetEventUSB(IntPtr event_data, ref UsbInfo usbInfoData )
        {
           bool bRet_GetEventUSB = true;

            IntPtr usbInfo = IntPtr.Zero;
            usbInfo = PlatformStorageAPI.ep_storage_get_event_usb(event_data);
            // Returns false when the event carries no USB info, leaving usbInfoData unchanged.
            if (usbInfo == IntPtr.Zero)
            {
                return false;
            }

            IntPtr usb_displayname = PlatformStorageAPI.ep_storage_get_usb_name(usbInfo);
            usbInfoData.displayName = PtrToStringUtf8(usb_displayname);
            IntPtr usb_id = PlatformStorageAPI.ep_storage_get_usb_id(usbInfo);
            usbInfoData.usbId = PtrToStringUtf8(usb_id);
            IntPtr mount_path = PlatformStorageAPI.ep_storage_get_usb_path(usbInfo);
            usbInfoData.mountPath = PtrToStringUtf8(mount_path);

            Log.Info(EPEventManagerDef.LogTag, usbInfoData.displayName);
            Log.Info(EPEventManagerDef.LogTag, usbInfoData.usbId);
            Log.Info(EPEventManagerDef.LogTag, usbInfoData.mountPath);
            usbInfoData.partitionIndex = PlatformStorageAPI.ep_storage_get_usb_partition_id(usbInfo);
            return bRet_GetEventUSB;
        }
        /// <summary>
        /// Scans for the terminating zero byte, copies exactly that many bytes and decodes them as
        /// UTF-8. A null pointer or a string starting with a zero byte yields string.Empty. For
        /// example, three bytes before the zero give a three-byte array.
        /// </summary>
        private static string PtrToStringUtf8(IntPtr ptr)
        {
            if (ptr == IntPtr.Zero)
                return string.Empty;

            int len = 0;

            while (Marshal.ReadByte(ptr, len) != '\0')
                len++;

            if (len == 0)
                return string.Empty;

            byte[] UTF8bytearray = new byte[len];
            Marshal.Copy(ptr, UTF8bytearray, 0, len);
            return Encoding.UTF8.GetString(UTF8bytearray);
        }

    }
}
