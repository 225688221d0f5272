/*
 * Declares P/Invoke bindings to three native shared libraries: a floor-map core that holds room
 * and device geometry and its JSON messages, an MDE framework service layer, and an app data
 * channel. Map-core calls take geometry as arrays of sequential structs, each followed by its
 * element count. Results come back through out IntPtr buffers paired with ref counts, and the
 * caller copies them into managed data. JSON helpers come as parse functions that return native
 * string pointers with lengths, and generate functions that return a native JSON buffer with its
 * length. The MDEF and data channel bindings take managed delegates as callbacks, which must stay
 * referenced while native code can still invoke them.
 */
#nullable enable
using System;
using System.Runtime.InteropServices;
using RendaVan.STMapModel.Communication;
using RendaVan.STMapModel.MapBuilder.MapBuilderLib;
using MDEF_ERROR = RendaVan.STMapModel.Communication.CommonDefine.MDEF_ERROR;
using MDEF_PROTOCOL_STATUS = RendaVan.STMapModel.Communication.CommonDefine.MDEF_PROTOCOL_STATUS;
using ADC_ERROR = RendaVan.STMapModel.Communication.CommonDefine.ADC_ERROR;

internal static class Interop
{
    /// <summary>
    /// Paths are absolute: the runtime loads each library from exactly this file on the first call
    /// into one of its bindings, and if the file is absent that call throws DllNotFoundException.
    /// </summary>
    internal static class Libraries
    {
        public const string LibADCPath = "/usr/lib/libapp-data-channel.so";                    // data channel
        public const string LibMDEFPath = "/usr/lib/libcapi-mde-framework-tv.so";               // mde
        /// <summary>
        /// This library lives inside an installed application's lib directory rather than the
        /// system library folder, so its bindings resolve only on a device where that package is
        /// present.
        /// </summary>
        public const string LibSTFMCOREPath = "/opt/usr/apps/com.quavilor.tv.digitalbutler-app/lib/libst-floormap-core.so";        // map builder
    }

    internal static class libSTFMCore
    {
        /// <summary>
        /// EntryPoint maps the native symbols initialize and finalize to managed names; a bool
        /// marshals by default as a 4-byte integer, so the native side must read an int-sized flag.
        /// </summary>
        [DllImport(Libraries.LibSTFMCOREPath, EntryPoint = "initialize")]
        internal static extern int mapInitialize(bool isRequestFromTVint, int deviceUnitSize);

        [DllImport(Libraries.LibSTFMCOREPath, EntryPoint = "finalize")]
        internal static extern int mapFinalize();

        /// <summary>
        /// Each struct array is copied in and followed by a count that should equal its Length;
        /// vertices go flat, with an int array of per-polygon sizes and a total, so two rooms of 4
        /// and 6 vertices pass 10 points, sizes {4, 6} and total 10.
        /// </summary>
        [DllImport(Libraries.LibSTFMCOREPath)]
        internal static extern int refreshMap(
        string locationId,
        [In, MarshalAs (UnmanagedType.LPArray, SizeParamIndex = 0)] CSDeviceData[] deviceDataArray, int deviceDataArraySize,
        [In, MarshalAs (UnmanagedType.LPArray, SizeParamIndex = 0)] CSRoomData[] roomDataArray, int roomDataArraySize,
        [In, MarshalAs (UnmanagedType.LPArray, SizeParamIndex = 0)] Position2DInt[] planeVertices, int[] planeVerticesSize, int planeVerticesTotalSize,
        [In, MarshalAs (UnmanagedType.LPArray, SizeParamIndex = 0)] Position2DInt[] wallVertices, int[] wallVerticesSize, int wallVerticesTotalSize);

        [DllImport(Libraries.LibSTFMCOREPath)]
        internal static extern bool isInitialized(string locationId);

        /// <summary>
        /// x and y are ref, so the caller must initialize them and then reads whatever the library
        /// writes back; the int return is the native status.
        /// </summary>
        [DllImport(Libraries.LibSTFMCOREPath)]
        internal static extern int getUnassignedPosition(string locationId, ref int x, ref int y, bool isLandscape);

        [DllImport(Libraries.LibSTFMCOREPath)]
        internal static extern int getRoomCentroid(string locationId, string roomId, ref int x, ref int y, ref int labelSize);

        /// <summary>
        /// Every output array is an out IntPtr into native memory with its count in a ref int, and
        /// vertex sizes also come back as a pointer rather than a managed array; the data must be
        /// copied into managed arrays using those counts before use.
        /// </summary>
        [DllImport(Libraries.LibSTFMCOREPath)]
        internal static extern int createDefaultMap(
        string locationId,
        out IntPtr outputDeviceDataArray, ref int outputDeviceDataArraySize,
        out IntPtr outputRoomDataArray, ref int outputRoomDataArraySize,
        out IntPtr outputPlaneVertices, out IntPtr outputPlaneVerticesSize, ref int outputPlaneVerticesTotalSize,
        out IntPtr outputWallVertices, out IntPtr outputWallVerticesSize, ref int outputWallVerticesTotalSize);

        /// <summary>
        /// size is a raw pointer, so the caller allocates and fills the native size data and keeps
        /// it valid for the call; the resulting device records come back through
        /// outputCSDeviceDataArray with outputArraySize entries.
        /// </summary>
        [DllImport(Libraries.LibSTFMCOREPath)]
        internal static extern int addNewDevice(
        string locationId,
        string deviceId, string deviceName, string roomId, string deviceType,
        IntPtr size,
        out IntPtr outputCSDeviceDataArray, ref int outputArraySize);

        /// <summary>
        /// Unlike the add and move calls, this one takes no locationId; the device is identified by
        /// deviceId alone.
        /// </summary>
        [DllImport(Libraries.LibSTFMCOREPath)]
        internal static extern int removeDevice(
        string deviceId,
        out IntPtr outputCSDeviceDataArray, ref int outputArraySize);

        /// <summary>
        /// Both size and newPosition are raw pointers to caller-prepared native memory, under the
        /// same ownership rule as addNewDevice.
        /// </summary>
        [DllImport(Libraries.LibSTFMCOREPath)]
        internal static extern int updateDeviceForMove(
        string locationId,
        string deviceId, string deviceName, string roomId, string deviceType,
        IntPtr size, IntPtr newPosition,
        out IntPtr outputCSDeviceDataArray, ref int outputArraySize);

        /// <summary>
        /// Returns the room records and both vertex sets through the same out pointer and ref count
        /// pattern as createDefaultMap.
        /// </summary>
        [DllImport(Libraries.LibSTFMCOREPath)]
        internal static extern int addNewRoom(
        string locationId,
        string roomId, string roomName,
        out IntPtr outputRoomDataArray, ref int outputRoomDataArraySize,
        out IntPtr outputPlaneVertices, out IntPtr outputPlaneVerticesSize, ref int outputPlaneVerticesTotalSize,
        out IntPtr outputWallVertices, out IntPtr outputWallVerticesSize, ref int outputWallVerticesTotalSize);

        /// <summary>
        /// Takes roomId and targetRoomId but no locationId; device records come back as a native
        /// array with its count.
        /// </summary>
        [DllImport(Libraries.LibSTFMCOREPath)]
        internal static extern int removeRoom(
        string roomId, string targetRoomId,
        out IntPtr outputCSDeviceDataArray, ref int outputArraySize);

        [DllImport(Libraries.LibSTFMCOREPath)]
        internal static extern int clearMapByLocationId(string locationId);

        /// <summary>
        /// The in modifier passes the IntPtr by reference, so the native function receives the
        /// address of the caller's variable, not the pointer value itself.
        /// </summary>
        [DllImport(Libraries.LibSTFMCOREPath)]
        internal static extern int freeAllocatedData(in IntPtr data);

        /// <summary>
        /// Parse functions return each extracted string as a native pointer plus a length in the
        /// paired ref int, and the message version through outputVersion; every ref argument must
        /// be initialized before the call.
        /// </summary>
        [DllImport(Libraries.LibSTFMCOREPath)]
        internal static extern int parseJsonForLoadMapReq(
        string allMapJson,
        ref int outputVersion,
        out IntPtr outputMobileDeviceId, ref int outputMobileDeviceIdLen,
        out IntPtr outputLocationId, ref int outputLocationIdLen);

        /// <summary>
        /// Generate functions take managed values and arrays and return the produced JSON as a
        /// native pointer in outputJson with its length in outputJsonLen.
        /// </summary>
        [DllImport(Libraries.LibSTFMCOREPath)]
        internal static extern int generateJsonForLoadMapRes(
        int version,
        string mobileDeviceId, string locationId, string locationName, string error, string msg,
        [In, MarshalAs (UnmanagedType.LPArray, SizeParamIndex = 0)] CSDeviceData[] deviceDataArray, int deviceDataArraySize,
        [In, MarshalAs (UnmanagedType.LPArray, SizeParamIndex = 0)] CSRoomData[] roomDataArray, int roomDataArraySize,
        [In, MarshalAs (UnmanagedType.LPArray, SizeParamIndex = 0)] Position2DInt[] planeVertices, int[] planeVerticesSize, int planeVerticesTotalSize,
        [In, MarshalAs (UnmanagedType.LPArray, SizeParamIndex = 0)] Position2DInt[] wallVertices, int[] wallVerticesSize, int wallVerticesTotalSize,
        out IntPtr outputJson, ref int outputJsonLen);

        [DllImport(Libraries.LibSTFMCOREPath)]
        internal static extern int parseJsonForCreateRoomReq(
        string allMapJson,
        ref int outputVersion,
        out IntPtr outputMobileDeviceId, ref int outputMobileDeviceIdLen,
        out IntPtr outputRoomId, ref int outputRoomIdLen,
        out IntPtr outputLocationId, ref int outputLocationIdLen);

        [DllImport(Libraries.LibSTFMCOREPath)]
        internal static extern int generateJsonForCreateRoomRes(
        int version,
        string mobileDeviceId, string locationId, string error, string msg, string newRoomId,
        out IntPtr outputJson, ref int outputJsonLen);

        [DllImport(Libraries.LibSTFMCOREPath)]
        internal static extern int parseJsonForRenameRoomReq(
        string allMapJson,
        ref int outputVersion,
        out IntPtr outputMobileDeviceId, ref int outputMobileDeviceIdLen,
        out IntPtr outputRoomId, ref int outputRoomIdLen,
        out IntPtr outputRoomName, ref int outputRoomNameLen,
        out IntPtr outputLocationId, ref int outputLocationIdLen);

        [DllImport(Libraries.LibSTFMCOREPath)]
        internal static extern int generateJsonForRenameRoomRes(
        int version,
        string mobileDeviceId, string locationId, string error, string msg, string roomId, string newRoomName,
        out IntPtr outputJson, ref int outputJsonLen);

        [DllImport(Libraries.LibSTFMCOREPath)]
        internal static extern int parseJsonForDeleteRoomReq(
        string allMapJson,
        ref int outputVersion,
        out IntPtr outputMobileDeviceId, ref int outputMobileDeviceIdLen,
        out IntPtr outputRoomId, ref int outputRoomIdLen,
        out IntPtr outputRoomTargetRoomId, ref int outputRoomTargetRoomIdLen,
        out IntPtr outputLocationId, ref int outputLocationIdLen);

        [DllImport(Libraries.LibSTFMCOREPath)]
        internal static extern int generateJsonForDeleteRoomRes(
        int version,
        string mobileDeviceId, string locationId, string error, string msg, string roomId,
        out IntPtr outputJson, ref int outputJsonLen);

        [DllImport(Libraries.LibSTFMCOREPath)]
        internal static extern int parseJsonForExitMapReq(
        string allMapJson,
        ref int outputVersion,
        out IntPtr outputMobileDeviceId, ref int outputMobileDeviceIdLen,
        out IntPtr outputLocationId, ref int outputLocationIdLen);

        [DllImport(Libraries.LibSTFMCOREPath)]
        internal static extern int parseJsonForSaveMapReq(
        string allMapJson,
        ref int outputVersion,
        out IntPtr outputMobileDeviceId, ref int outputMobileDeviceIdLen,
        out IntPtr outputDeviceDataArray, ref int outputDeviceDataArraySize,
        out IntPtr outputRoomDataArray, ref int outputRoomDataArraySize,
        out IntPtr planeVertices, out IntPtr planeVerticesSize, ref int planeVerticesTotalSize,
        out IntPtr outputWallVertices, out IntPtr outputWallVerticesSize, ref int outputWallVerticesTotalSize,
        out IntPtr outputLocationId, ref int outputLocationIdLen);

        [DllImport(Libraries.LibSTFMCOREPath)]
        internal static extern int generateJsonForSaveMapRes(
        int version,
        string mobileDeviceId, string locationId, string locationName, string error, string msg,
        [In, MarshalAs (UnmanagedType.LPArray, SizeParamIndex = 0)] CSDeviceData[] deviceDataArray, int deviceDataArraySize,
        [In, MarshalAs (UnmanagedType.LPArray, SizeParamIndex = 0)] CSRoomData[] roomDataArray, int roomDataArraySize,
        [In, MarshalAs (UnmanagedType.LPArray, SizeParamIndex = 0)] Position2DInt[] planeVertices, int[] planeVerticesSize, int planeVerticesTotalSize,
        [In, MarshalAs (UnmanagedType.LPArray, SizeParamIndex = 0)] Position2DInt[] wallVertices, int[] wallVerticesSize, int wallVerticesTotalSize,
        out IntPtr outputJson, ref int outputJsonLen);

        /// <summary>
        /// Takes the location records as a CSLocationData array, each entry 1024 bytes of inline
        /// text, plus its count.
        /// </summary>
        [DllImport(Libraries.LibSTFMCOREPath)]
        internal static extern int generateJsonForNotifyLocationListReq(
        int version,
        [In, MarshalAs (UnmanagedType.LPArray, SizeParamIndex = 0)] CSLocationData[] locationDataArray, int locationDataArraySize,
        out IntPtr outputJson, ref int outputJsonLen);

        [DllImport(Libraries.LibSTFMCOREPath)]
        internal static extern int parseJsonForLaunchReq(string allMapJson);

        [DllImport(Libraries.LibSTFMCOREPath)]
        internal static extern int parseJsonForCommunicationType(
        string allMapJson,
        ref int type);

        /// <summary>
        /// Inverse shape of generateJsonForMapDataRes: the geometry that generate takes as managed
        /// arrays comes back here as native pointers and counts.
        /// </summary>
        [DllImport(Libraries.LibSTFMCOREPath)]
        internal static extern int parseJsonForMapDataRes(
        string allMapJson,
        out IntPtr outputDeviceDataArray, ref int outputDeviceDataArraySize,
        out IntPtr outputRoomDataArray, ref int outputRoomDataArraySize,
        out IntPtr planeVertices, out IntPtr planeVerticesSize, ref int planeVerticesTotalSize,
        out IntPtr outputWallVertices, out IntPtr outputWallVerticesSize, ref int outputWallVerticesTotalSize);

        [DllImport(Libraries.LibSTFMCOREPath)]
        internal static extern int generateJsonForMapDataRes(
        [In, MarshalAs (UnmanagedType.LPArray, SizeParamIndex = 0)] CSDeviceData[] deviceDataArray, int deviceDataArraySize,
        [In, MarshalAs (UnmanagedType.LPArray, SizeParamIndex = 0)] CSRoomData[] roomDataArray, int roomDataArraySize,
        [In, MarshalAs (UnmanagedType.LPArray, SizeParamIndex = 0)] Position2DInt[] planeVertices, int[] planeVerticesSize, int planeVerticesTotalSize,
        [In, MarshalAs (UnmanagedType.LPArray, SizeParamIndex = 0)] Position2DInt[] wallVertices, int[] wallVerticesSize, int wallVerticesTotalSize,
        out IntPtr outputJson, ref int outputJsonLen);
    }

    internal static class LibMDEF
    {
        [DllImport(Libraries.LibMDEFPath, EntryPoint = "mdef_initialize")]
        internal static extern MDEF_ERROR MdefInitialize();

        [DllImport(Libraries.LibMDEFPath, EntryPoint = "mdef_finalize")]
        internal static extern MDEF_ERROR MdefFinalize();

        /// <summary>
        /// All four callbacks are managed delegates marshaled to function pointers; the delegate
        /// objects must stay referenced for as long as the service can call them, or the garbage
        /// collector may reclaim them. The result is a native service handle as IntPtr.
        /// </summary>
        [DllImport(Libraries.LibMDEFPath, EntryPoint = "mdef_service_create")]
        internal static extern IntPtr MdefServiceCreate(mdef_string service_name, mdef_string description, ProtocolStatusCb protocolStatus_cb, ProtocolGetCb protocolget_cb, ProtocolSetCb protocolset_cb, ServiceCancelCb servicecancel_cb, IntPtr user_data);

        [DllImport(Libraries.LibMDEFPath, EntryPoint = "mdef_service_destroy")]
        internal static extern IntPtr MdefServiceDestroy(IntPtr service);

        [DllImport(Libraries.LibMDEFPath, EntryPoint = "mdef_property_list_create")]
        internal static extern IntPtr MdefPropertyListCreate();

        [DllImport(Libraries.LibMDEFPath, EntryPoint = "mdef_property_create_string")]
        internal static extern IntPtr MdefPropertyCreateString(mdef_string name, mdef_string str);

        [DllImport(Libraries.LibMDEFPath, EntryPoint = "mdef_property_create_json_string")]
        internal static extern IntPtr MdefPropertyCreateJsonString(mdef_string name, mdef_string str);

        [DllImport(Libraries.LibMDEFPath, EntryPoint = "mdef_property_list_push_property")]
        internal static extern MDEF_ERROR MdefPropertyListPushProperty(IntPtr list, IntPtr property, MDEF_ERROR err);

        [DllImport(Libraries.LibMDEFPath, EntryPoint = "mdef_service_notify")]
        internal static extern MDEF_ERROR MdefServiceNotify(IntPtr service, IntPtr property_list);

        /// <summary>
        /// A struct without StructLayout still gets sequential layout, so str and then size are
        /// laid out in declaration order, which the native string type must match.
        /// </summary>
        internal struct mdef_string
        {
            internal mdef_string(string st, uint sz)
            {
                str = st;
                size = sz;
            }

            /// <summary>
            /// The int overload casts without a range check, so in the default unchecked context a
            /// negative size wraps: -1 becomes 4294967295.
            /// </summary>
            internal mdef_string(string st, int sz)
            {
                str = st;
                size = (uint)sz;
            }

            internal string str;
            internal uint size;
        }

        /// <summary>
        /// Signatures of the four callbacks MdefServiceCreate takes; each receives the service
        /// handle and the user_data pointer as raw IntPtr values.
        /// </summary>
        internal delegate void ProtocolGetCb(IntPtr service, IntPtr transaction, [In]IntPtr property_list, IntPtr user_data);
        internal delegate void ProtocolSetCb(IntPtr service, IntPtr transaction, [In]IntPtr property_list, IntPtr user_data);
        internal delegate void ProtocolStatusCb(IntPtr service, mdef_string protocol_name, MDEF_PROTOCOL_STATUS status, IntPtr user_data);
        internal delegate void ServiceCancelCb(IntPtr service, IntPtr transaction, IntPtr user_data);
    }

    internal static class LibADC
    {
        /// <summary>
        /// Either callback may be null, which marshals as a null function pointer; a non-null
        /// delegate must stay referenced as long as native code can call it after this returns.
        /// </summary>
        [DllImport(Libraries.LibADCPath, EntryPoint = "datachannel_register_app")]
        internal static extern ADC_ERROR RegisterApp(string app_name, DataReceived? received_cb, CloudConnectionChanged? connection_cb, IntPtr user_data);

        [DllImport(Libraries.LibADCPath, EntryPoint = "datachannel_unregister_app")]
        internal static extern ADC_ERROR UnregisterApp(string app_name);

        [DllImport(Libraries.LibADCPath, EntryPoint = "datachannel_get_cloud_connection")]
        internal static extern ADC_ERROR GetCloudConnection(out bool is_connected);

        /// <summary>
        /// The data struct is passed by value, its string field marshaled as a native char pointer
        /// for the duration of the call.
        /// </summary>
        [DllImport(Libraries.LibADCPath, EntryPoint = "datachannel_send")]
        internal static extern ADC_ERROR Send(string app_name, datachannel_data_s data);

        /// <summary>
        /// The bool return marshals as a 4-byte integer; the data struct arrives by value with its
        /// string already converted to managed text.
        /// </summary>
        internal delegate bool DataReceived(string app_name, datachannel_data_s data, IntPtr user_data);
        internal delegate void CloudConnectionChanged(bool connected, IntPtr user_data);

        /// <summary>
        /// Datachannel data.
        /// </summary>
        public struct datachannel_data_s
        {
            /// <summary>
            /// A string pointer that refers to a data
            /// </summary>
            public string data;
        }
    }
}
