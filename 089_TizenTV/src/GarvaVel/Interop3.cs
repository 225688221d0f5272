/*
 * Declares the managed entry points into one native library through P/Invoke, grouped into nested
 * static classes by the kind of handle they act on: client, endpoint, endpoint list, plugin,
 * property, property list, and string and byte helpers. Native objects travel as IntPtr handles:
 * create, copy and find calls hand handles out, and the setters, getters and destroy calls take
 * them back as their first argument. Every import names the same library constant and the Cdecl
 * convention, and maps its C# name onto a native symbol through EntryPoint. Callbacks cross as
 * delegate parameters, and many calls report status through an Error return.
 */
using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// Holds no state; every member is either the path constant or an extern declaration, so each
    /// call goes straight to native code with the marshaling its signature implies.
    /// </summary>
    internal static class Interop3
    {
        /// <summary>
        /// Keeps the path in one constant that every DllImport refers to; attribute arguments must
        /// be compile-time constants, so this has to be const rather than static readonly.
        /// </summary>
        internal static class Libraries
        {
            /// <summary>
            /// An absolute path, so the runtime loads this exact file instead of probing search
            /// paths; if the file is absent there, the first call into any import throws
            /// DllNotFoundException, and a missing symbol throws EntryPointNotFoundException on its
            /// first call.
            /// </summary>
            public const string SmartthingsLib = "/home/owner/apps_rw/com.quavilor.tv.digitalbutler-app/shared/res/libcapi-digitalbutler-framework-tv.so";
        }

        /// <summary>
        /// Calls that act on a client handle: Create makes it from a client name, and every other
        /// member except Initialize and Finalize takes it as the first argument.
        /// </summary>
        internal static class SmartthingsClient
        {
            /// <summary>
            /// Takes no handle; the native integer result is converted to the Error enum as is,
            /// without checking that it is a defined member.
            /// </summary>
            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_initialize", CallingConvention = CallingConvention.Cdecl)]
            public static extern TV.GarvaVel.Error Initialize();

            /// <summary>
            /// Being a static method in a static class, this is an ordinary import bound to the
            /// native finalize symbol, not a destructor, so the garbage collector never calls it.
            /// </summary>
            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_finalize", CallingConvention = CallingConvention.Cdecl)]
            public static extern TV.GarvaVel.Error Finalize();

            /// <summary>
            /// The client comes back as a bare IntPtr, not a SafeHandle, so the runtime never
            /// releases it; releasing it through Destroy or DestroyAsync is left to the caller.
            /// </summary>
            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_client_create", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr Create(string_t clientName);

            /// <summary>
            /// The delegate is turned into a native function pointer for this call; if the native
            /// side keeps it to report devices later, the caller must hold a reference to the
            /// delegate for as long as reports can arrive, or the garbage collector may collect it
            /// and leave the pointer dangling.
            /// </summary>
            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_client_start_passive_search", CallingConvention = CallingConvention.Cdecl)]
            public static extern TV.GarvaVel.Error StartPassiveSearch(IntPtr client, string_t serviceName, CapiWrapper.ClientDeviceDiscoveredCb discoveredCb, IntPtr userData);

            /// <summary>
            /// Takes the same client and service name as the start call but no callback.
            /// </summary>
            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_client_stop_passive_search", CallingConvention = CallingConvention.Cdecl)]
            public static extern TV.GarvaVel.Error StopPassiveSearch(IntPtr client, string_t serviceName);

            /// <summary>
            /// Same shape as the passive start plus an unsigned 32-bit timeout whose unit the
            /// native side defines; the delegate must likewise stay referenced while results can
            /// still arrive.
            /// </summary>
            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_client_start_active_search", CallingConvention = CallingConvention.Cdecl)]
            public static extern TV.GarvaVel.Error StartActiveSearch(IntPtr client, string_t serviceName, CapiWrapper.ClientDeviceDiscoveredCb discoveredCb, uint timeout, IntPtr userData);

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_client_stop_active_search", CallingConvention = CallingConvention.Cdecl)]
            public static extern TV.GarvaVel.Error StopActiveSearch(IntPtr client, string_t serviceName);

            /// <summary>
            /// Takes a ClientDeviceListDiscoveredCb instead of the single-device callback type, the
            /// same type SetDeviceListDiscoveredCallback registers.
            /// </summary>
            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_client_start_active_search_all", CallingConvention = CallingConvention.Cdecl)]
            public static extern TV.GarvaVel.Error StartActiveSearchAll(IntPtr client, string_t serviceName, CapiWrapper.ClientDeviceListDiscoveredCb deviceListCb, uint timeout, IntPtr userData);

            /// <summary>
            /// Passes three handles: the client, a session and an endpoint, such as one built with
            /// SmartthingsEndpoint.Create and its setters.
            /// </summary>
            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_client_add_device", CallingConvention = CallingConvention.Cdecl)]
            public static extern TV.GarvaVel.Error AddDevice(IntPtr client, IntPtr serviceSession, IntPtr endpointH);

            /// <summary>
            /// Unlike the search calls, this returns a handle rather than an Error status; the
            /// notification delegate must stay referenced as long as notifications can be
            /// delivered.
            /// </summary>
            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_client_subscribe_service", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr SubscribeService(IntPtr client, string_t serviceName, CapiWrapper.ClientServiceNotificationCb notificationCb, IntPtr userData);

            /// <summary>
            /// The transaction argument is passed by reference, so the native call receives the
            /// address of the caller's variable and can write a transaction handle into it;
            /// CancelTransaction takes such a handle with the client and session. The delegate must
            /// stay referenced until its result arrives.
            /// </summary>
            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_client_request_service", CallingConvention = CallingConvention.Cdecl)]
            public static extern TV.GarvaVel.Error RequestService(IntPtr client, IntPtr serviceSession, IntPtr propertyList, CapiWrapper.ClientRequestResultCb resultCb, uint timeout, ref IntPtr transaction, IntPtr userData);

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_client_cancel_transaction", CallingConvention = CallingConvention.Cdecl)]
            public static extern TV.GarvaVel.Error CancelTransaction(IntPtr client, IntPtr session_h, IntPtr transaction);

            /// <summary>
            /// Releases the client synchronously and returns a status.
            /// </summary>
            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_client_destroy", CallingConvention = CallingConvention.Cdecl)]
            public static extern TV.GarvaVel.Error Destroy(IntPtr client);

            /// <summary>
            /// Completion is reported through the delegate, so it must stay referenced until that
            /// callback has run.
            /// </summary>
            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_client_destroy_async", CallingConvention = CallingConvention.Cdecl)]
            public static extern TV.GarvaVel.Error DestroyAsync(IntPtr client, CapiWrapper.ClientDestroyedCb destroyedCb, IntPtr userData);

            /// <summary>
            /// Registers a callback without starting a search, so the delegate must stay referenced
            /// for as long as the registration lasts.
            /// </summary>
            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_client_set_device_list_discovered_callback", CallingConvention = CallingConvention.Cdecl)]
            public static extern TV.GarvaVel.Error SetDeviceListDiscoveredCallback(IntPtr client, string_t serviceName, CapiWrapper.ClientDeviceListDiscoveredCb deviceListCb, IntPtr userData);
        }

        /// <summary>
        /// Create takes no arguments, so an endpoint's fields are filled afterwards through the
        /// setters and read back through the getters.
        /// </summary>
        internal static class SmartthingsEndpoint
        {
            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_endpoint_create", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr Create();

            /// <summary>
            /// Each setter in this class returns void, so no status comes back from these field
            /// writes.
            /// </summary>
            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_endpoint_set_device_name", CallingConvention = CallingConvention.Cdecl)]
            public static extern void SetDeviceName(IntPtr endpoint_h, string_t device_name);

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_endpoint_set_device_type", CallingConvention = CallingConvention.Cdecl)]
            public static extern void SetDeviceType(IntPtr endpoint_h, string_t device_type);

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_endpoint_set_sub_device_type", CallingConvention = CallingConvention.Cdecl)]
            public static extern void SetSubDeviceType(IntPtr endpoint_h, string_t sub_device_type);

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_endpoint_set_device_id", CallingConvention = CallingConvention.Cdecl)]
            public static extern void SetDeviceId(IntPtr endpoint_h, string_t device_id);

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_endpoint_set_service_name", CallingConvention = CallingConvention.Cdecl)]
            public static extern void SetServiceName(IntPtr endpoint_h, string_t service_name);

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_endpoint_set_interface_type", CallingConvention = CallingConvention.Cdecl)]
            public static extern void SetInterfaceType(IntPtr endpoint_h, string_t interface_type);

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_endpoint_set_interface_name", CallingConvention = CallingConvention.Cdecl)]
            public static extern void SetInterfaceName(IntPtr endpoint_h, string_t interface_name);

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_endpoint_set_address", CallingConvention = CallingConvention.Cdecl)]
            public static extern void SetAddress(IntPtr endpoint_h, string_t address);

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_endpoint_set_ui_meta", CallingConvention = CallingConvention.Cdecl)]
            public static extern void SetUiMeta(IntPtr endpoint_h, string_t ui_meta);

            /// <summary>
            /// Extra data is keyed by name, with separate string, int and bool setters and getters.
            /// </summary>
            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_endpoint_set_extra_data", CallingConvention = CallingConvention.Cdecl)]
            public static extern void SetExtraData(IntPtr endpoint_h, string_t key, string_t data);

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_endpoint_set_extra_data_int", CallingConvention = CallingConvention.Cdecl)]
            public static extern void SetExtraDataInt(IntPtr endpoint_h, string_t key, int data);

            /// <summary>
            /// The bool uses default P/Invoke marshaling, a four-byte value where nonzero means
            /// true; the same holds for the other bool parameters and returns in this file.
            /// </summary>
            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_endpoint_set_extra_data_bool", CallingConvention = CallingConvention.Cdecl)]
            public static extern void SetExtraDataBool(IntPtr endpoint_h, string_t key, bool data);

            /// <summary>
            /// Returns a raw pointer rather than a managed string, so the marshaler neither
            /// converts nor frees it; the caller reads the text itself, for example with
            /// Marshal.PtrToStringUTF8, and leaves release to whatever the native side defines.
            /// </summary>
            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_endpoint_get_device_name", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr GetDeviceName(IntPtr endpoint_h);

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_endpoint_get_device_type", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr GetDeviceType(IntPtr endpoint_h);

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_endpoint_get_sub_device_type", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr GetSubDeviceType(IntPtr endpoint_h);

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_endpoint_get_device_id", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr GetDeviceId(IntPtr endpoint_h);

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_endpoint_get_service_name", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr GetServiceName(IntPtr endpoint_h);

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_endpoint_get_interface_type", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr GetInterfaceType(IntPtr endpoint_h);

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_endpoint_get_interface_name", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr GetInterfaceName(IntPtr endpoint_h);

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_endpoint_get_address", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr GetAddress(IntPtr endpoint_h);

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_endpoint_get_extra_data", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr GetExtraData(IntPtr endpoint_h, string_t key);

            /// <summary>
            /// Returns the value directly with no separate status, so this signature alone cannot
            /// tell an absent key from a stored value.
            /// </summary>
            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_endpoint_get_extra_data_int", CallingConvention = CallingConvention.Cdecl)]
            public static extern int GetExtraDataInt(IntPtr endpoint_h, string_t key);

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_endpoint_get_extra_data_bool", CallingConvention = CallingConvention.Cdecl)]
            public static extern bool GetExtraDataBool(IntPtr endpoint_h, string_t key);

            /// <summary>
            /// Returns another endpoint handle from an existing one; Destroy is this class's
            /// release call.
            /// </summary>
            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_endpoint_copy", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr Copy(IntPtr endpoint);

            /// <summary>
            /// Unlike the list and property Destroy calls, this one returns an Error status.
            /// </summary>
            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_endpoint_destroy", CallingConvention = CallingConvention.Cdecl)]
            public static extern TV.GarvaVel.Error Destroy(IntPtr endpoint);
        }

        /// <summary>
        /// Wraps a native list of endpoints that can be filled, searched by device id and walked.
        /// </summary>
        internal static class SmartthingsEndpointList
        {
            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_endpoint_list_create", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr Create();

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_endpoint_list_copy", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr Copy(IntPtr list);

            /// <summary>
            /// Stores an Error value beside each endpoint, so a list can carry per-endpoint status
            /// as well as devices.
            /// </summary>
            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_endpoint_list_push_endpoint", CallingConvention = CallingConvention.Cdecl)]
            public static extern TV.GarvaVel.Error PushEndpoint(IntPtr list, IntPtr endpoint, TV.GarvaVel.Error error);

            /// <summary>
            /// Both ref arguments pass the addresses of the caller's variables, so the native side
            /// writes the popped endpoint and its Error into them; the bool return reports the
            /// outcome.
            /// </summary>
            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_endpoint_list_pop", CallingConvention = CallingConvention.Cdecl)]
            public static extern bool Pop(IntPtr list, ref IntPtr p_endpoint, ref TV.GarvaVel.Error p_error);

            /// <summary>
            /// Matches on the device id string and returns the endpoint handle found.
            /// </summary>
            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_endpoint_list_find", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr Find(IntPtr list, string_t endpoint_device_id);

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_endpoint_list_get_first", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr GetFirst(IntPtr list);

            /// <summary>
            /// Iteration starts with GetFirst and passes each returned handle back as current to
            /// get the following one.
            /// </summary>
            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_endpoint_list_get_next", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr GetNext(IntPtr list, IntPtr current);

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_endpoint_list_empty", CallingConvention = CallingConvention.Cdecl)]
            public static extern bool Empty(IntPtr list);

            /// <summary>
            /// Returns void, so no status comes back from releasing the list.
            /// </summary>
            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_endpoint_list_destroy", CallingConvention = CallingConvention.Cdecl)]
            public static extern void Destroy(IntPtr list);
        }

        /// <summary>
        /// Load reports back through PluginLoadedCbDelegate, so that delegate must stay referenced
        /// until it has been called; Unload takes the same plugin name, and UnloadAll takes none.
        /// </summary>
        internal static class SmartthingsPlugin
        {
            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_plugin_load", CallingConvention = CallingConvention.Cdecl)]
            public static extern TV.GarvaVel.Error Load(string_t plugin_name, CapiWrapper.PluginLoadedCbDelegate plugin_loaded_cb, IntPtr user_data);

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_plugin_unload", CallingConvention = CallingConvention.Cdecl)]
            public static extern TV.GarvaVel.Error Unload(string_t plugin_name);

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_plugin_unload_all", CallingConvention = CallingConvention.Cdecl)]
            public static extern TV.GarvaVel.Error UnloadAll();
        }

        /// <summary>
        /// Each Create variant pairs a name with one typed value; GetType reports which of the
        /// typed getters matches a property.
        /// </summary>
        internal static class SmartthingsProperty
        {
            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_property_create_bool", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr CreateBool(string_t name, bool value);

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_property_create_int", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr CreateInt(string_t name, int value);

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_property_create_int64", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr CreateInt64(string_t name, long value);

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_property_create_double", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr CreateDouble(string_t name, double value);

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_property_create_string", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr CreateString(string_t name, string_t str);

            /// <summary>
            /// Kept apart from CreateString so the value carries the JSON_STRING type rather than
            /// STRING in PropertyType.
            /// </summary>
            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_property_create_json_string", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr CreateJsonString(string_t name, string_t str);

            /// <summary>
            /// Takes a bytes_t, the type SmartthingsUtil.BytesSet returns.
            /// </summary>
            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_property_create_bytes", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr CreateBytes(string_t name, bytes_t bytes);

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_property_copy", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr Copy(IntPtr property_h);

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_property_get_name", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr GetName(IntPtr property);

            /// <summary>
            /// Declared with an IntPtr parameter, so it does not hide object.GetType();
            /// SmartthingsProperty.GetType(handle) binds to the native call, whose integer result
            /// maps onto PropertyType, where -1 is INVALID.
            /// </summary>
            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_property_get_type", CallingConvention = CallingConvention.Cdecl)]
            public static extern TV.GarvaVel.PropertyType GetType(IntPtr property);

            /// <summary>
            /// Scalar getters return an Error status and write the value into the caller's variable
            /// through ref.
            /// </summary>
            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_property_get_bool", CallingConvention = CallingConvention.Cdecl)]
            public static extern TV.GarvaVel.Error GetBool(IntPtr property, ref bool p_value);

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_property_get_int", CallingConvention = CallingConvention.Cdecl)]
            public static extern TV.GarvaVel.Error GetInt(IntPtr property, ref int p_value);

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_property_get_int64", CallingConvention = CallingConvention.Cdecl)]
            public static extern TV.GarvaVel.Error GetInt64(IntPtr property, ref long p_value);

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_property_get_double", CallingConvention = CallingConvention.Cdecl)]
            public static extern TV.GarvaVel.Error GetDouble(IntPtr property, ref double p_value);

            /// <summary>
            /// String getters here return c_string_t, unlike the endpoint getters, which return a
            /// raw IntPtr.
            /// </summary>
            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_property_get_string", CallingConvention = CallingConvention.Cdecl)]
            public static extern c_string_t GetString(IntPtr property);

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_property_get_json_string", CallingConvention = CallingConvention.Cdecl)]
            public static extern c_string_t GetJsonString(IntPtr property);

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_property_get_bytes", CallingConvention = CallingConvention.Cdecl)]
            public static extern bytes_t GetBytes(IntPtr property);

            /// <summary>
            /// Returns void, so no status comes back from the release.
            /// </summary>
            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_property_destroy", CallingConvention = CallingConvention.Cdecl)]
            public static extern void Destroy(IntPtr property);
        }

        /// <summary>
        /// Same list shape as the endpoint list plus a list name; RequestService takes a handle of
        /// this kind as its propertyList argument.
        /// </summary>
        internal static class SmartthingsPropertyList
        {
            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_property_list_create", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr Create();

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_property_list_set_name", CallingConvention = CallingConvention.Cdecl)]
            public static extern TV.GarvaVel.Error SetName(IntPtr list, string_t name);

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_property_list_get_name", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr GetName(IntPtr list);

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_property_list_copy", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr Copy(IntPtr list);

            /// <summary>
            /// As with endpoints, an Error value is stored beside each pushed property.
            /// </summary>
            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_property_list_push_property", CallingConvention = CallingConvention.Cdecl)]
            public static extern TV.GarvaVel.Error PushProperty(IntPtr list, IntPtr property, TV.GarvaVel.Error error);

            /// <summary>
            /// Writes the popped property and its Error into the caller's variables through the ref
            /// arguments; the bool return reports the outcome.
            /// </summary>
            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_property_list_pop", CallingConvention = CallingConvention.Cdecl)]
            public static extern bool Pop(IntPtr list, ref IntPtr p_property, ref TV.GarvaVel.Error p_error);

            /// <summary>
            /// Looks up an entry by property name and returns its handle.
            /// </summary>
            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_property_list_find", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr Find(IntPtr list, string_t property_name);

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_property_list_get_first", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr GetFirst(IntPtr list);

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_property_list_get_next", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr GetNext(IntPtr list, IntPtr current);

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_property_list_empty", CallingConvention = CallingConvention.Cdecl)]
            public static extern bool Empty(IntPtr list);

            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_property_list_destroy", CallingConvention = CallingConvention.Cdecl)]
            public static extern void Destroy(IntPtr list);
        }

        /// <summary>
        /// Builds the string_t and bytes_t values that the imports above take, from managed data.
        /// </summary>
        internal static class SmartthingsUtil
        {
            /// <summary>
            /// The managed string is marshaled to a temporary native copy that lives only for this
            /// call, so the returned value can outlive it only if the native side copies the text;
            /// the length goes in separately as size.
            /// </summary>
            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_string_new", CallingConvention = CallingConvention.Cdecl)]
            public static extern string_t StringNew(string str, uint size);

            /// <summary>
            /// Takes no length, so the native side works the length out from the null-terminated
            /// text the marshaler passes.
            /// </summary>
            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_string_set", CallingConvention = CallingConvention.Cdecl)]
            public static extern string_t StringSet(string str);

            /// <summary>
            /// The byte array is pinned only for the duration of the call; size tells the native
            /// side how many bytes to read, so it must not exceed bytes.Length, and the result can
            /// outlive the call only if the native side copies the bytes.
            /// </summary>
            [DllImport(Libraries.SmartthingsLib, EntryPoint = "dbf_bytes_set", CallingConvention = CallingConvention.Cdecl)]
            public static extern bytes_t BytesSet(byte[] bytes, uint size);
        }
    }
}
