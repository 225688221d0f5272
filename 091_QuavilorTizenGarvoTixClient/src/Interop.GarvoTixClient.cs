/*
 * Declares the native calls that read the client library's cached device details, groups and
 * scenes, and the callbacks that announce changes to those lists. Every call takes the client
 * handle first, returns an int status, and delivers its results through out parameters. A caller
 * fetches a whole list or one item by id, then reads each item's fields by integer key. Each list
 * kind has its own set and unset pair for a callback that the library invokes when that list
 * changes.
 */
using System;
using System.Runtime.InteropServices;

internal static partial class Interop
{
    /// <summary>
    /// The client library's cache of device details, groups and scenes. A list comes as an array
    /// of native handles that the library keeps; a handle's fields are read by key (strings are
    /// the caller's, string arrays stay the library's).
    /// </summary>
    internal static partial class GarvoTixClient
    {
        /// <summary>
        /// Cdecl matches the convention of the native caller; deviceDetailHandle points at
        /// deviceDetailSize native handles, laid out like the list from GetDeviceDetailList.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void DeviceDetailListUpdatedCallback(IntPtr deviceDetailHandle, int deviceDetailSize, IntPtr userData);

        /// <summary>
        /// Carries both the changed list, as groupHandle and groupSize, and the id of one group,
        /// along with raw int codes for the kind of notification and of group.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void GroupListUpdatedCallback(int notificationType, int groupType, IntPtr groupHandle, int groupSize, string groupId, IntPtr userData);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void SceneListUpdatedCallback(int notificationType, IntPtr sceneHandle, int sceneSize, string sceneId, IntPtr userData);

        /// <summary>
        /// On success, deviceDetails points at an array of size handles; entry i is read with
        /// Marshal.ReadIntPtr at offset i times IntPtr.Size, so on a 64-bit process entry 2 sits at
        /// byte 16.
        /// </summary>
        [DllImport(Libraries.GarvoTixClient, EntryPoint = "garvotix_get_device_detail_list")]
        internal static extern int GetDeviceDetailList(IntPtr handle, out IntPtr deviceDetails, out int size);

        [DllImport(Libraries.GarvoTixClient, EntryPoint = "garvotix_get_device_detail")]
        internal static extern int GetDeviceDetail(IntPtr handle, string deviceId, out IntPtr deviceDetail);

        /// <summary>
        /// An out string makes the marshaller copy the native text and then free it, which is why
        /// these strings belong to the caller.
        /// </summary>
        [DllImport(Libraries.GarvoTixClient, EntryPoint = "garvotix_device_detail_get_string")]
        internal static extern int DeviceDetailGetString(IntPtr deviceDetail, int key, out string value);

        [DllImport(Libraries.GarvoTixClient, EntryPoint = "garvotix_device_detail_get_int")]
        internal static extern int DeviceDetailGetInt(IntPtr deviceDetail, int key, out int value);

        /// <summary>
        /// Returned as an IntPtr plus a uint count so the marshaller never frees memory the library
        /// keeps; each element pointer is read and converted without being freed.
        /// </summary>
        [DllImport(Libraries.GarvoTixClient, EntryPoint = "garvotix_device_detail_get_string_array")]
        internal static extern int DeviceDetailGetStringArray(IntPtr deviceDetail, int key, out IntPtr values, out uint length);

        /// <summary>
        /// groupType goes in as a raw int, the same kind of code the group callback reports.
        /// </summary>
        [DllImport(Libraries.GarvoTixClient, EntryPoint = "garvotix_get_group_list")]
        internal static extern int GetGroupList(IntPtr handle, int groupType, out IntPtr groups, out int size);

        [DllImport(Libraries.GarvoTixClient, EntryPoint = "garvotix_get_group")]
        internal static extern int GetGroup(IntPtr handle, string groupId, out IntPtr group);

        [DllImport(Libraries.GarvoTixClient, EntryPoint = "garvotix_group_get_string")]
        internal static extern int GroupGetString(IntPtr group, int key, out string value);

        [DllImport(Libraries.GarvoTixClient, EntryPoint = "garvotix_group_get_string_array")]
        internal static extern int GroupGetStringArray(IntPtr group, int key, out IntPtr values, out uint length);

        /// <summary>
        /// Scenes come back as an array of handles with an int count, read the same way as the
        /// device detail list.
        /// </summary>
        [DllImport(Libraries.GarvoTixClient, EntryPoint = "garvotix_get_scene_list")]
        internal static extern int GetSceneList(IntPtr handle, out IntPtr scenes, out int size);

        [DllImport(Libraries.GarvoTixClient, EntryPoint = "garvotix_get_scene")]
        internal static extern int GetScene(IntPtr handle, string sceneId, out IntPtr scene);

        [DllImport(Libraries.GarvoTixClient, EntryPoint = "garvotix_scene_get_string")]
        internal static extern int SceneGetString(IntPtr scene, int key, out string value);

        /// <summary>
        /// The delegate must stay referenced from managed code until UnsetDeviceDetailListUpdatedCB
        /// runs, or the library may call a collected function pointer.
        /// </summary>
        [DllImport(Libraries.GarvoTixClient, EntryPoint = "garvotix_set_device_detail_list_updated_cb")]
        internal static extern int SetDeviceDetailListUpdatedCB(IntPtr handle, DeviceDetailListUpdatedCallback callback, IntPtr userData);

        /// <summary>
        /// Unset takes only the handle, so it clears whichever callback was set for this list.
        /// </summary>
        [DllImport(Libraries.GarvoTixClient, EntryPoint = "garvotix_unset_device_detail_list_updated_cb")]
        internal static extern int UnsetDeviceDetailListUpdatedCB(IntPtr handle);

        [DllImport(Libraries.GarvoTixClient, EntryPoint = "garvotix_set_group_list_updated_cb")]
        internal static extern int SetGroupListUpdatedCB(IntPtr handle, GroupListUpdatedCallback callback, IntPtr userData);

        [DllImport(Libraries.GarvoTixClient, EntryPoint = "garvotix_unset_group_list_updated_cb")]
        internal static extern int UnsetGroupListUpdatedCB(IntPtr handle);

        [DllImport(Libraries.GarvoTixClient, EntryPoint = "garvotix_set_scene_list_updated_cb")]
        internal static extern int SetSceneListUpdatedCB(IntPtr handle, SceneListUpdatedCallback callback, IntPtr userData);

        [DllImport(Libraries.GarvoTixClient, EntryPoint = "garvotix_unset_scene_list_updated_cb")]
        internal static extern int UnsetSceneListUpdatedCB(IntPtr handle);
    }
}
