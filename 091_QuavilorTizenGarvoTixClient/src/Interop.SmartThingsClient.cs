/*
 * Declares the managed entry points into the native client library and the callback shapes it
 * calls back through. Connect writes the client handle to its out parameter, and the
 * garvotix_client_ calls after it take that handle until Disconnect; each call returns an int
 * result code. Asynchronous calls take a delegate and a userData pointer that the matching
 * callback receives back. File lists and app launch conditions are separate native handles: a
 * FileCallback hands over a file handle and its count for FileGetDetails and FileDestroy, and a
 * condition from AppLaunchConditionCreate is filled with AppLaunchConditionSetString before it is
 * added, checked or removed.
 */
using System;
using System.Runtime.InteropServices;

internal static partial class Interop
{
    /// <summary>
    /// The SmartThings client calls of the native library. Strings it hands out through out
    /// parameters are the caller's (the marshaller frees them); callbacks come from its threads.
    /// </summary>
    internal static partial class SmartThingsClient
    {
        /// <summary>The parts of an app launch condition, by the index the native getters and setters take.</summary>
        internal enum AppLaunchConditionComponent
        {
            /// <summary>
            /// Each member's number is the int component passed to AppLaunchConditionSetString and
            /// AppLaunchConditionGetString, so the values run from AppId 0 to Bundle 6;
            /// PropertyName, for example, goes across as 3. Reordering or inserting a member shifts
            /// every later index the native side sees.
            /// </summary>
            AppId = 0,
            DeviceId,
            ResourceUri,
            PropertyName,
            PropertyType,
            PropertyValue,
            Bundle,
        }

        /// <summary>
        /// Marshalling this delegate into a function pointer does not keep it alive, so the
        /// delegate handed to Connect has to stay referenced from managed code for as long as
        /// native code may call it. The same holds for every callback delegate in this class.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void ConnectionStateCallBack(int result, int connectionStatus, IntPtr userData);

        /// <summary>
        /// Registered with SetSignInStateChangeCB and removed with UnsetSignInStateChangeCB, which
        /// takes only the handle.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void SignInStateChangedCallBack(bool isSignedIn, IntPtr userData);

        /// <summary>
        /// vid is the same kind of key that GetUIMetadata takes, and uiMetadata is the text for it,
        /// so this push and that synchronous getter deliver the same data.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void UIMetadataUpdatedCallBack(string vid, string uiMetadata, IntPtr userData);

        /// <summary>
        /// For each string parameter of a callback, the marshaller copies the native text into a
        /// managed string for the call. The handler may keep those strings after it returns.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void NotificationReceivedCallback(string deviceId, string resUri, string rcsRep, IntPtr userData);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void ActivateSHPMigrationCallback(bool result, IntPtr userData);

        /// <summary>
        /// Returns a token for the deviceId that GetSHPDevicePeerToken was given, together with an
        /// int result and the isSetup flag.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void SHPDevicePeerTokenCallback(int result, string deviceId, string shpDeviceToken, bool isSetup, IntPtr userData);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void ThirdPartyNotificationCallback(bool result, IntPtr userData);

        /// <summary>
        /// fileHandle is the native file list that FileGetDetails reads by index, from 0 to
        /// filesCnt - 1, and that FileDestroy releases. ocfErrorCode arrives as text, not as a
        /// number.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void FileCallback(int result, IntPtr fileHandle, int filesCnt, string ocfErrorCode, IntPtr userData);

        /// <summary>
        /// The whole accessory list arrives as one string, which the receiver has to parse itself.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void AccessoryListCallback(int result, string accessoryList, IntPtr userData);

        /// <summary>
        /// Shared by MoveDevices and ChangeDeviceNick, which report only an int result.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void DeviceResultCallback(int result, IntPtr userData);

        /// <summary>
        /// Reports the outcome of DoScene: the sceneId it ran and the representation returned.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void SceneResultCallback(int result, string sceneId, string rcsRep, string ocfErrorCode, IntPtr userData);

        /// <summary>
        /// Unsubscribe takes no callback, only the deviceId and uris strings that name what
        /// Subscribe registered.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void SubscribeCallback(string deviceId, string resUri, string rcsRep, string rcsDataType, string ocfErrorCode, string callbackName, IntPtr userData);

        /// <summary>
        /// Shared by GetRemoteRepresentation and SetRemoteRepresentation, so a handler cannot tell
        /// from its arguments which of the two calls it is answering.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void RemoteRepresentationCallback(int result, string rcsRep, string resUri, string rcsDataType, string ocfErrorCode, string pluginCallbackName, IntPtr userData);

        /// <summary>
        /// Shared by GetRemoteAttributes and SetRemoteAttributes in the same way.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void RemoteAttributesCallback(int result, string attributes, string resUri, string rcsDataType, string ocfErrorCode, string pluginCallbackName, IntPtr userData);

        /// <summary>
        /// The handle is written only through the out parameter. It is the value every later client
        /// call and Disconnect need.
        /// </summary>
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "garvotix_client_connect")]
        internal static extern int Connect(out IntPtr handle, ConnectionStateCallBack callback, IntPtr userData);

        [DllImport(Libraries.SmartThingsClient, EntryPoint = "garvotix_client_disconnect")]
        internal static extern int Disconnect(IntPtr handle);

        [DllImport(Libraries.SmartThingsClient, EntryPoint = "garvotix_client_get_client_state")]
        internal static extern int GetClientState(IntPtr handle, out int state);

        [DllImport(Libraries.SmartThingsClient, EntryPoint = "garvotix_client_is_signed_in")]
        internal static extern int IsSignedIn(IntPtr handle, out bool isSignedIn);

        [DllImport(Libraries.SmartThingsClient, EntryPoint = "garvotix_client_get_access_token")]
        internal static extern int GetAccessToken(IntPtr handle, out string accessToken);

        [DllImport(Libraries.SmartThingsClient, EntryPoint = "garvotix_client_get_device_id")]
        internal static extern int GetDeviceId(IntPtr handle, out string deviceId);

        [DllImport(Libraries.SmartThingsClient, EntryPoint = "garvotix_client_get_connected_user_id")]
        internal static extern int GetConnectedUserId(IntPtr handle, out string userId);

        [DllImport(Libraries.SmartThingsClient, EntryPoint = "garvotix_client_set_sign_in_state_changed_cb")]
        internal static extern int SetSignInStateChangeCB(IntPtr handle, SignInStateChangedCallBack callback, IntPtr userData);

        [DllImport(Libraries.SmartThingsClient, EntryPoint = "garvotix_client_unset_sign_in_state_changed_cb")]
        internal static extern int UnsetSignInStateChangeCB(IntPtr handle);

        [DllImport(Libraries.SmartThingsClient, EntryPoint = "garvotix_client_set_ui_metadata_updated_cb")]
        internal static extern int SetUIMetadataUpdatedCB(IntPtr handle, UIMetadataUpdatedCallBack callback, IntPtr userData);

        [DllImport(Libraries.SmartThingsClient, EntryPoint = "garvotix_client_unset_ui_metadata_updated_cb")]
        internal static extern int UnsetUIMetadataUpdatedCB(IntPtr handle);

        [DllImport(Libraries.SmartThingsClient, EntryPoint = "garvotix_client_set_notification_cb")]
        internal static extern int SetNotificationCB(IntPtr handle, NotificationReceivedCallback callback, IntPtr userData);

        [DllImport(Libraries.SmartThingsClient, EntryPoint = "garvotix_client_unset_notification_cb")]
        internal static extern int UnsetNotificationCB(IntPtr handle);

        [DllImport(Libraries.SmartThingsClient, EntryPoint = "garvotix_client_activate_shp_migration")]
        internal static extern int ActivateSHPMigration(IntPtr handle, ActivateSHPMigrationCallback callback, IntPtr userData);

        /// <summary>
        /// Synchronous counterpart of UIMetadataUpdatedCallBack: it returns the metadata for one
        /// vid now.
        /// </summary>
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "garvotix_client_get_ui_metadata")]
        internal static extern int GetUIMetadata(IntPtr handle, string vid, out string uiMetadata);

        [DllImport(Libraries.SmartThingsClient, EntryPoint = "garvotix_client_refresh_device_information")]
        internal static extern int RefreshDeviceInformation(IntPtr handle);

        [DllImport(Libraries.SmartThingsClient, EntryPoint = "garvotix_client_set_third_party_notification")]
        internal static extern int SetThirdPartyNotification(IntPtr handle, string pushProvider, string pushRegId, string appId, string locale, ThirdPartyNotificationCallback callback, IntPtr userData);

        [DllImport(Libraries.SmartThingsClient, EntryPoint = "garvotix_client_get_shp_device_peer_token")]
        internal static extern int GetSHPDevicePeerToken(IntPtr handle, string deviceId, SHPDevicePeerTokenCallback callback, IntPtr userData);

        /// <summary>
        /// The file list comes back asynchronously through the FileCallback, not through this
        /// call's result.
        /// </summary>
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "garvotix_client_get_files")]
        internal static extern int GetFiles(IntPtr handle, string deviceId, string resourceUri, string queryId, FileCallback callback, IntPtr userData);

        /// <summary>
        /// Reads one entry of a file list by index. Its fileUri, chunkStatus and numOfChunks are
        /// written through out parameters.
        /// </summary>
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "garvotix_client_file_get_details")]
        internal static extern int FileGetDetails(IntPtr fileHandle, int index, out string fileUri, out byte chunkStatus, out int numOfChunks);

        [DllImport(Libraries.SmartThingsClient, EntryPoint = "garvotix_client_file_destroy")]
        internal static extern int FileDestroy(IntPtr fileHandle);

        [DllImport(Libraries.SmartThingsClient, EntryPoint = "garvotix_client_get_accessory_list")]
        internal static extern int GetAccessoryList(IntPtr handle, AccessoryListCallback callback, IntPtr userData);

        /// <summary>
        /// The marshaller passes deviceIds as an array of native string pointers, and count tells
        /// the native side how many to read. Three ids, for example, go with count 3.
        /// </summary>
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "garvotix_client_move_devices")]
        internal static extern int MoveDevices(IntPtr handle, string[] deviceIds, int count, string groupId, string subgroupId, DeviceResultCallback callback, IntPtr userData);

        [DllImport(Libraries.SmartThingsClient, EntryPoint = "garvotix_client_do_scene")]
        internal static extern int DoScene(IntPtr handle, string sceneId, SceneResultCallback callback, IntPtr userData);

        [DllImport(Libraries.SmartThingsClient, EntryPoint = "garvotix_client_subscribe")]
        internal static extern int Subscribe(IntPtr handle, string deviceId, string uris, string pluginCallbackName, SubscribeCallback callback, IntPtr userData);

        [DllImport(Libraries.SmartThingsClient, EntryPoint = "garvotix_client_unsubscribe")]
        internal static extern int Unsubscribe(IntPtr handle, string deviceId, string uris);

        /// <summary>
        /// uris points to size native entries. The caller reads them through the pointer, because
        /// the marshaller cannot size an array from a separate count.
        /// </summary>
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "garvotix_client_get_resource_uris")]
        internal static extern int GetResourceUris(IntPtr handle, string deviceId, string resourceType, out IntPtr uris, out int size);

        [DllImport(Libraries.SmartThingsClient, EntryPoint = "garvotix_client_get_remote_representation")]
        internal static extern int GetRemoteRepresentation(IntPtr handle, string deviceId, string resourceUri, string queryParam, string pluginCallbackName, RemoteRepresentationCallback callback, IntPtr userData);

        [DllImport(Libraries.SmartThingsClient, EntryPoint = "garvotix_client_set_remote_representation")]
        internal static extern int SetRemoteRepresentation(IntPtr handle, string deviceId, string resourceUri, string representation, string queryParam, string pluginCallbackName, RemoteRepresentationCallback callback, IntPtr userData);

        [DllImport(Libraries.SmartThingsClient, EntryPoint = "garvotix_client_get_remote_attributes")]
        internal static extern int GetRemoteAttributes(IntPtr handle, string deviceId, string resourceUri, string queryParam, string pluginCallbackName, RemoteAttributesCallback callback, IntPtr userData);

        [DllImport(Libraries.SmartThingsClient, EntryPoint = "garvotix_client_set_remote_attributes")]
        internal static extern int SetRemoteAttributes(IntPtr handle, string deviceId, string resourceUri, string attributes, string queryParam, string pluginCallbackName, RemoteAttributesCallback callback, IntPtr userData);

        [DllImport(Libraries.SmartThingsClient, EntryPoint = "garvotix_client_change_device_nick")]
        internal static extern int ChangeDeviceNick(IntPtr handle, string deviceId, string nick, DeviceResultCallback callback, IntPtr userData);

        /// <summary>
        /// Makes an empty condition whose fields are set by component index. The native handle it
        /// returns outlives no call on its own; AppLaunchConditionDestroy releases it.
        /// </summary>
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "garvotix_app_launch_condition_create")]
        internal static extern int AppLaunchConditionCreate(out IntPtr condition);

        [DllImport(Libraries.SmartThingsClient, EntryPoint = "garvotix_app_launch_condition_destroy")]
        internal static extern int AppLaunchConditionDestroy(IntPtr condition);

        [DllImport(Libraries.SmartThingsClient, EntryPoint = "garvotix_app_launch_condition_set_string")]
        internal static extern int AppLaunchConditionSetString(IntPtr condition, int component, string value);

        [DllImport(Libraries.SmartThingsClient, EntryPoint = "garvotix_app_launch_condition_get_string")]
        internal static extern int AppLaunchConditionGetString(IntPtr condition, int component, out string value);

        /// <summary>
        /// Takes the filled condition handle, not its fields. The same handle can then be passed to
        /// IsAppLaunchConditionAdded or RemoveAppLaunchCondition.
        /// </summary>
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "garvotix_client_add_app_launch_condition")]
        internal static extern int AddAppLaunchCondition(IntPtr handle, IntPtr condition);

        [DllImport(Libraries.SmartThingsClient, EntryPoint = "garvotix_client_remove_app_launch_condition")]
        internal static extern int RemoveAppLaunchCondition(IntPtr handle, IntPtr condition);

        [DllImport(Libraries.SmartThingsClient, EntryPoint = "garvotix_client_is_app_launch_condition_added")]
        internal static extern int IsAppLaunchConditionAdded(IntPtr handle, IntPtr condition, out bool isAdded);

        /// <summary>
        /// Like GetResourceUris, this returns a native pointer plus a length. The caller walks
        /// length entries from that pointer.
        /// </summary>
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "garvotix_client_get_all_app_launch_conditions")]
        internal static extern int GetAllAppLaunchCondition(IntPtr handle, out IntPtr conditions, out int length);
    }
}
