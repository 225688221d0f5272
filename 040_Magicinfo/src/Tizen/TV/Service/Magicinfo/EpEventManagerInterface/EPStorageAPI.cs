/*
 * Wraps the native USB storage interop calls in a class whose constructor checks a platform
 * privilege through Cynara, so an instance exists only if that check passed. Query methods call
 * the native function, copy returned C strings into managed strings with PtrToStringUtf8, and log
 * the result. List and per-path info handles are read through the private GetUSBInfo and then
 * destroyed. Returned path and id strings are released through Libc.Free once copied.
 * SubscribeEvent returns a native handle that is later passed by reference to UnsubscribeEvent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using static Interop;
using Tizen.TV.Security.Privilege;
using PlatformStorageAPI = Interop.EPStorageAPI;

namespace Tizen.TV.Service.Magicinfo.EpEventManagerInterface
{
    public class EPStorageAPI
    {
        public EPStorageAPI()
        {
            string pprivilege = "http://tizen.org/privilege/internal/default/platform";
            // Initialization failure throws before the try block, so CynaraFinish runs only for a
            // session that did start.
            if (Cynara.CynaraInitialize(false) != 0)
            {
                Log.Info(EPEventManagerDef.LogTag, "Cynara Initialization Fail");
                throw new Exception("Cynara Initialization Fail");
            }

            try
            {
                string client = "";
                // The process's own security context label is read from procfs and used as the
                // Cynara client identity.
                client = File.ReadAllText("/proc/self/attr/current");
                var uid = Cynara.GetUid();
                var C_ret = Cynara.CynaraCheck(client, "", uid, pprivilege);
                // Any check result other than 2 is treated as a missing privilege and raises
                // MethodAccessException carrying the privilege name.
                if (C_ret != 2)
                {
                    Log.Info(EPEventManagerDef.LogTag, "Privilege error");
                    throw new MethodAccessException(pprivilege);
                }
            }
            finally
            {
                // Runs whether the check passed or threw, closing the Cynara session opened above.
                Cynara.CynaraFinish();
            }
        }
        ~EPStorageAPI()
        {

        }

        public int IsSupport()
        {
            int bRet_IsSupport = 0;
            bRet_IsSupport = PlatformStorageAPI.ep_storage_api_support();
            Log.Info(EPEventManagerDef.LogTag, "ep_storage_api_support returned" + bRet_IsSupport.ToString());
            return bRet_IsSupport;
        }

        /// <summary>
        /// Native code holds only the marshalled callback, so the caller must keep the delegate
        /// object alive until UnsubscribeEvent; otherwise it can be garbage-collected while still
        /// subscribed.
        /// </summary>
        public IntPtr SubscribeEvent(StorageCallBackDelegate callbackfunc, IntPtr userdata)
        {
            return PlatformStorageAPI.ep_storage_subscribe_event(callbackfunc, userdata);
        }

        /// <summary>
        /// The handle is passed by ref so the native call can update the caller's variable.
        /// </summary>
        public void UnsubscribeEvent(ref IntPtr handle)
        {
            PlatformStorageAPI.ep_storage_unsubscribe_event(ref handle);
        }

        public int IsUSBReady()
        {
            int bRet_IsUSBReady = 0;

            bRet_IsUSBReady = PlatformStorageAPI.ep_storage_is_usb_ready();

            Log.Info(EPEventManagerDef.LogTag, "ep_storage_is_usb_ready returned" + bRet_IsUSBReady.ToString());
            return bRet_IsUSBReady;
        }

        public uint GetUSBCount()
        {
            uint usbCount = 0u;

            usbCount = PlatformStorageAPI.ep_storage_get_usb_count();

            Log.Info(EPEventManagerDef.LogTag, "ep_storage_get_usb_count returned" + usbCount.ToString());
            return usbCount;
        }

        /// <summary>
        /// Appends to the caller's list without clearing it, so earlier entries remain and the
        /// logged count includes them. Returns false only when the native list handle is null.
        /// </summary>
        public bool GetUSBList(ref List<UsbInfo> USBList)
        {
            bool bRet_GetUSBList = true;

            IntPtr listUSBInfo = PlatformStorageAPI.ep_storage_get_usb_list();
            if (listUSBInfo == IntPtr.Zero)
            {
                Log.Error(EPEventManagerDef.LogTag, "ep_storage_get_usb_list Failed");
                return false;
            }

            IntPtr ptrUSBInfo = PlatformStorageAPI.ep_storage_get_usb_info_first(listUSBInfo);
            // Walks the list with a first/next cursor kept on the list handle until it yields
            // null, copying each entry into a new UsbInfo.
            while (ptrUSBInfo != IntPtr.Zero)
            {
                UsbInfo strUSBInfo = new UsbInfo();
                GetUSBInfo(ref ptrUSBInfo, ref strUSBInfo);
                USBList.Add(strUSBInfo);
                ptrUSBInfo = PlatformStorageAPI.ep_storage_get_usb_info_next(listUSBInfo);
            }

            Log.Info(EPEventManagerDef.LogTag, "Successfully created USB list of size " + USBList.Count.ToString());
            // The list is destroyed only after every entry has been copied into managed values.
            PlatformStorageAPI.ep_storage_destroy_usb_list(ref listUSBInfo);
            return bRet_GetUSBList;
        }

        /// <summary>
        /// Returns false when no device matches path. Otherwise it fills pathUSBInfo and destroys
        /// the native info handle after GetUSBInfo has copied its strings.
        /// </summary>
        public bool GetUSBInfoByPath(string path, ref UsbInfo pathUSBInfo)
        {
            bool bRet_GetUSBInfoByPath = true;

            IntPtr usbInfo = PlatformStorageAPI.ep_storage_get_usb_by_path(path);
            if (usbInfo == IntPtr.Zero)
            {
                Log.Error(EPEventManagerDef.LogTag, "Failed to Get USB Info using ep_storage_get_usb_by_path");
                return false;
            }

            GetUSBInfo(ref usbInfo, ref pathUSBInfo);

            Log.Info(EPEventManagerDef.LogTag, "Successfully retrieved USBInfo using ep_storage_get_usb_by_path");
            PlatformStorageAPI.ep_storage_destroy_usb(ref usbInfo);
            return bRet_GetUSBInfoByPath;
        }

        /// <summary>
        /// Always returns true; a null native result comes back as an empty path, so callers must
        /// check the string rather than the return value.
        /// </summary>
        public bool GetUSBPathByID(string id, ref string path)
        {
            bool bRet_GetMountPath = true;

            IntPtr path_usb = PlatformStorageAPI.ep_storage_get_path_by_usb_id(id);			
            // Passing true makes PtrToStringUtf8 free the native string after copying it.
            var sUsbPath = PtrToStringUtf8(path_usb, true);
            path = sUsbPath;
            Log.Info(EPEventManagerDef.LogTag, path);
            Log.Info(EPEventManagerDef.LogTag, "Successfully got ep_storage_get_path_by_usb_id");
            return bRet_GetMountPath;
        }
        public bool GetUSBIDByPath(string path, ref string id)
        {
            bool bRet_GetMountPath = true;

            IntPtr usb_id = PlatformStorageAPI.ep_storage_get_usb_id_by_path(path);
            // Same pattern as GetUSBPathByID: the native id string is freed after copying and an
            // empty id means nothing was returned.
            var sUsbId = PtrToStringUtf8(usb_id, true);
            id = sUsbId;
            Log.Info(EPEventManagerDef.LogTag, id);
            Log.Info(EPEventManagerDef.LogTag, "Successfully got ep_storage_get_usb_id_by_path");
            return bRet_GetMountPath;
        }

        public void UnmountUSBByID(string   id)
        {
            PlatformStorageAPI.ep_storage_umount_by_usb_id(id);
            Log.Info(EPEventManagerDef.LogTag, "Succesfully unmounted USB [" + id + "]");
        }

        /*
         * Get the user or system selected USB.
         */
        public bool GetSelectedUSB(ref UsbInfo stUSBInfo)
        {
            bool bRet_GetMountPath = true;
            IntPtr selected_usb = PlatformStorageAPI.ep_storage_get_selected_usb();

            // On false, stUSBInfo keeps whatever the caller passed in.
            if (selected_usb == IntPtr.Zero)
            {
                Log.Error(EPEventManagerDef.LogTag, "Failed using ep_storage_get_selected_usb");
                return false;
            }
            GetUSBInfo(ref selected_usb, ref stUSBInfo);
            Log.Info(EPEventManagerDef.LogTag, "Successfully shared selected USB Info");
            return bRet_GetMountPath;
        }

        /*
         * Replace USB mount path into USB id path.
         */
        public bool ReplacePathToUSBId(string sUSBMountPath, ref string sUSBIDPath)
        {
            bool bRet_GetMountPath = true;
            IntPtr usbIdPath = IntPtr.Zero;

            usbIdPath = PlatformStorageAPI.ep_storage_replace_path_to_usb_id(sUSBMountPath);			
            // The native result is freed after copying; the method reports true even when the
            // converted path is empty.
            var usbId_path = PtrToStringUtf8(usbIdPath, true);

            sUSBIDPath = usbId_path;
            Log.Info(EPEventManagerDef.LogTag, sUSBIDPath);
            Log.Info(EPEventManagerDef.LogTag, "Successfully shared USB Path for given Mounted Path");
            return bRet_GetMountPath;
        }

        /*
         * Replace USB id path into USB mount path.
         */
        public bool ReplaceUSBIdToPath(string sUSBIDPath, ref string sUSBMountPath)
        {
            bool bRet_GetMountPath = true;

            IntPtr usbPath = IntPtr.Zero;
            usbPath = PlatformStorageAPI.ep_storage_replace_usb_id_to_path(sUSBIDPath);
            // Same pattern as ReplacePathToUSBId: the copied string is freed natively and the
            // return value is always true.
            var usb_path = PtrToStringUtf8(usbPath, true);
            sUSBMountPath = usb_path;
            Log.Info(EPEventManagerDef.LogTag, sUSBMountPath);
            Log.Info(EPEventManagerDef.LogTag, "Successfully shared Mount Path for given ID Path");
            return bRet_GetMountPath;
        }

        /*
         * Check for the USB id Path.
         */
        public bool IsUSBIdPath(string path)
        {
            int nUSBIdPath = PlatformStorageAPI.ep_storage_is_usb_id_path(path);
            Log.Info(EPEventManagerDef.LogTag, "ep_storage_is_usb_id_path = " + nUSBIdPath.ToString());
            // Any non-zero native result counts as true.
            return nUSBIdPath != 0 ? true : false;
        }

        /*
         * Check for the USB device Path.
         */
        public bool IsUSBDevicePath(string path)
        {

            int nUSBDevicePath = PlatformStorageAPI.ep_storage_is_usb_device_path(path);
            Log.Info(EPEventManagerDef.LogTag, "ep_storage_is_usb_device_path = " + nUSBDevicePath.ToString());

            return nUSBDevicePath != 0 ? true : false;
        }

        public bool CompareUSBInfo(ref UsbInfo left, ref UsbInfo right)
        {
            // Returns true without reading either argument.
            bool bRet_CompareUSBInfoList = true;
            return bRet_CompareUSBInfoList;
        }

        /// <summary>
        /// Copies name, id and mount path as managed strings and reads the partition index. These
        /// strings are not freed here, unlike the ones PtrToStringUtf8 frees when given true.
        /// </summary>
        private void  GetUSBInfo(ref IntPtr ptrUSBInfo, ref UsbInfo strUSBInfo)
        {
            IntPtr usb_displayname = PlatformStorageAPI.ep_storage_get_usb_name(ptrUSBInfo);
            strUSBInfo.displayName = PtrToStringUtf8(usb_displayname);
            IntPtr usb_id = PlatformStorageAPI.ep_storage_get_usb_id(ptrUSBInfo);
            strUSBInfo.usbId = PtrToStringUtf8(usb_id);
            IntPtr mount_path = PlatformStorageAPI.ep_storage_get_usb_path(ptrUSBInfo);
            strUSBInfo.mountPath = PtrToStringUtf8(mount_path);

            Log.Info(EPEventManagerDef.LogTag, strUSBInfo.displayName);
            Log.Info(EPEventManagerDef.LogTag, strUSBInfo.usbId);
            Log.Info(EPEventManagerDef.LogTag, strUSBInfo.mountPath);
            strUSBInfo.partitionIndex = PlatformStorageAPI.ep_storage_get_usb_partition_id(ptrUSBInfo);
        }

        /// <summary>
        /// Measures the string by reading bytes up to the first zero, copies exactly that many and
        /// decodes them as UTF-8. For example, bytes 41 42 00 give length 2 and the string "AB". A
        /// null pointer or a string starting with a zero byte yields string.Empty.
        /// </summary>
        private string PtrToStringUtf8(IntPtr ptr, bool bFlag = false)
        {
            if (ptr == IntPtr.Zero)
                return string.Empty;

            int len = 0;

            while (Marshal.ReadByte(ptr, len)  != '\0')
                len++;

            if (len == 0)
                return string.Empty;

            byte[] UTF8bytearray = new byte[len];
            Marshal.Copy(ptr, UTF8bytearray, 0, len);
            // Freeing happens only after Marshal.Copy, because decoding reads the managed copy
            // rather than the native buffer.
            if(bFlag)
            {
                Log.Info(EPEventManagerDef.LogTag, "Free Native memory pointer");
                Libc.Free(ptr);
            }

            return Encoding.UTF8.GetString(UTF8bytearray);
        }
    }
}
