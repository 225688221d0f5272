/*
 * Declares the native calls for working with a client handle. DbfClientCreate returns the handle,
 * and every other call here takes it as its first argument until DbfClientDestroy releases it.
 * Searches report devices through delegate callbacks, while connect and subscribe open sessions.
 * Property get and set run with a timeout and report back through result callbacks. Each delegate
 * crosses into native code as a function pointer, so the caller must keep the delegate referenced
 * for as long as native code may invoke it; otherwise the garbage collector can reclaim it.
 */
using System;
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static partial class DigitalButlerClient
    {
        /// <summary>
        /// Returns the handle itself rather than a DbfError, so the only sign of the outcome is the
        /// IntPtr value that comes back.
        /// </summary>
        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_client_create")]
        public static extern IntPtr DbfClientCreate(Tizen.TV.GarvoTix.dbf_string_t client_name);

        /// <summary>
        /// Passive search takes no timeout, unlike the two active searches below;
        /// DbfClientStopPassiveSearch takes the same service name to end it.
        /// </summary>
        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_client_start_passive_search")]
        public static extern Tizen.TV.GarvoTix.DbfError DbfClientStartPassiveSearch(IntPtr client, Tizen.TV.GarvoTix.dbf_string_t service_name, Tizen.TV.GarvoTix.DbfClientImpl.DbfClientDeviceDiscoveredCb discovered_cb, IntPtr user_data);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_client_stop_passive_search")]
        public static extern Tizen.TV.GarvoTix.DbfError DbfClientStopPassiveSearch(IntPtr client, Tizen.TV.GarvoTix.dbf_string_t service_name);

        /// <summary>
        /// Adds a timeout before user_data, and reports each device through the same per-device
        /// delegate type that passive search uses.
        /// </summary>
        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_client_start_active_search")]
        public static extern Tizen.TV.GarvoTix.DbfError DbfClientStartActiveSearch(IntPtr client, Tizen.TV.GarvoTix.dbf_string_t service_name, Tizen.TV.GarvoTix.DbfClientImpl.DbfClientDeviceDiscoveredCb discovered_cb, uint timeout, IntPtr user_data);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_client_stop_active_search")]
        public static extern Tizen.TV.GarvoTix.DbfError DbfClientStopActiveSearch(IntPtr client, Tizen.TV.GarvoTix.dbf_string_t service_name);

        /// <summary>
        /// Reports through a list delegate type rather than the per-device one, so results arrive
        /// as a group instead of one callback per device.
        /// </summary>
        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_client_start_active_search_all")]
        public static extern Tizen.TV.GarvoTix.DbfError DbfClientStartActiveSearchAll(IntPtr client, Tizen.TV.GarvoTix.dbf_string_t service_name, Tizen.TV.GarvoTix.DbfClientImpl.DbfClientDeviceListDiscoveredCb device_list_cb, uint timeout, IntPtr user_data);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_client_add_device")]
        public static extern Tizen.TV.GarvoTix.DbfError DbfClientAddDevice(IntPtr client, IntPtr service_session, IntPtr endpoint_h);

        /// <summary>
        /// Takes an endpoint handle, such as one built with the DigitalButlerEndpoint calls, and
        /// reports session state through status_cb within the given timeout.
        /// </summary>
        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_client_connect")]
        public static extern Tizen.TV.GarvoTix.DbfError DbfClientConnect(IntPtr client_h, IntPtr endpoint_h, Tizen.TV.GarvoTix.DbfServiceRequestType type, Tizen.TV.GarvoTix.DbfClientImpl.DbfClientSessionStatusCb status_cb, uint timeout, IntPtr user_data);

        /// <summary>
        /// Returns a handle instead of a DbfError, so subscription status is read only from the
        /// IntPtr that comes back.
        /// </summary>
        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_client_subscribe_service")]
        public static extern IntPtr DbfClientSubscribeService(IntPtr client_h, Tizen.TV.GarvoTix.dbf_string_t service_name, Tizen.TV.GarvoTix.DbfClientImpl.DbfClientServiceNotificationCb notification_cb, IntPtr user_data);

        /// <summary>
        /// Takes a session handle and the same DbfServiceRequestType enum that connect takes.
        /// </summary>
        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_client_disconnect")]
        public static extern Tizen.TV.GarvoTix.DbfError DbfClientDisconnect(IntPtr client_h, IntPtr session_h, Tizen.TV.GarvoTix.DbfServiceRequestType type);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_client_set_notification_callback")]
        public static extern Tizen.TV.GarvoTix.DbfError DbfClientSetNotificationCallback(IntPtr client, Tizen.TV.GarvoTix.DbfClientImpl.DbfClientSessionNotificationCb notification_cb, IntPtr user_data);

        /// <summary>
        /// transaction is passed by reference so native code can write a handle back.
        /// DbfClientCancelTransaction takes a transaction handle of the same IntPtr type, along
        /// with the session.
        /// </summary>
        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_client_get_property")]
        public static extern Tizen.TV.GarvoTix.DbfError DbfClientGetProperty(IntPtr client, IntPtr session_h, IntPtr property_list, Tizen.TV.GarvoTix.DbfClientImpl.DbfClientGetPropertyResultCb result_cb, uint timeout, ref IntPtr transaction, IntPtr user_data);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_client_set_property")]
        public static extern Tizen.TV.GarvoTix.DbfError DbfClientSetProperty(IntPtr client, IntPtr session_h, IntPtr property_list, Tizen.TV.GarvoTix.DbfClientImpl.DbfClientSetPropertyResultCb result_cb, uint timeout, ref IntPtr transaction, IntPtr user_data);

        /// <summary>
        /// Unlike get and set property, this call takes no callback, timeout or user_data.
        /// </summary>
        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_client_request_service")]
        public static extern Tizen.TV.GarvoTix.DbfError DbfClientRequestService(IntPtr client, IntPtr service_session, IntPtr property_list);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_client_cancel_transaction")]
        public static extern Tizen.TV.GarvoTix.DbfError DbfClientCancelTransaction(IntPtr client, IntPtr session_h, IntPtr transaction);

        /// <summary>
        /// After this call the client handle must not be passed to any other call here.
        /// </summary>
        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_client_destroy")]
        public static extern Tizen.TV.GarvoTix.DbfError DbfClientDestroy(IntPtr client);
    }
}
