/*
 * Connects the managed map model to a native map core through Interop.libSTFMCore, with one native
 * call per operation. Before each call, managed DeviceData and RoomData lists are flattened into
 * struct arrays, plus concatenated plane and wall vertex arrays with per-room counts. Buffers the
 * native side allocates are read back into new managed lists or strings, then released with
 * freeAllocatedData. JSON request parsing and response generation follow the same pattern with
 * native string buffers. GetInstance hands out one shared instance; its constructor initializes
 * the core and Dispose finalizes it once.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Tizen.Applications;
using Tizen.NUI;
using ZenlaLix.Common;

namespace RendaVan.STMapModel.MapBuilder.MapBuilderLib
{
    /// <summary>
    /// The MAP Builder wraps and invokes the API of the MAP core.
    /// </summary>
    /// <since_tizen> 6 </since_tizen>
    public class MapDataBuilder : IDisposable
    {
        /// <summary>
        /// Guards Dispose(bool) so that MapFinalize runs at most once per instance, however many
        /// times Dispose is called.
        /// </summary>
        private bool isDisposed = false;

        /// <summary>
        /// A log tag for MAP Builder.
        /// </summary>
        internal static string LogTag { get { return "MAP_DATA_BUILDER"; } }

        /// <summary>
        ///  The instance config.
        /// </summary>
        static MapDataBuilder instance = null;

        /// <summary>
        ///  The lock config
        /// </summary>
        private static readonly object maplock = new object();

        /// <summary>
        /// Gets the MapDataBuilder instance.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public static MapDataBuilder GetInstance()
        {
            // The static lock serializes first access, so concurrent callers cannot each see a
            // null instance and each build an object that initializes the native core.
            lock (maplock)
            {
                // Lazy creation: the first caller pays for construction, which also calls into the
                // native core, and every later caller receives that same object.
                if (instance == null)
                    instance = new MapDataBuilder();

                return instance;
            }
        }

        /// <summary>
        /// The constructor called for MapDataBuilder.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        internal MapDataBuilder()
        {
            // Initializes the native core when the object is created, using
            // MapConfiguration.UnitSize as the device unit size; the returned code is not kept by
            // the constructor.
            MapInitialize(MapConfiguration.UnitSize);
        }

        /// <summary>
        /// Initialization for Map Builder
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public ErrorCode.MAP_BUILDER_RET MapInitialize(int deviceUnitSize)
        {
            Logger.StartTag(LogTag);
            // The first argument is fixed to true. The native integer result is converted to
            // MAP_BUILDER_RET, so callers compare against the enum rather than raw numbers.
            ErrorCode.MAP_BUILDER_RET returnCode = ErrorCode.GetErrorCodeForMapBuilder(
                Interop.libSTFMCore.mapInitialize(true, deviceUnitSize));
            Logger.EndTag(LogTag);
            return returnCode;
        }

        /// <summary>
        /// Finalization for Map Builder.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public ErrorCode.MAP_BUILDER_RET MapFinalize()
        {
            Logger.StartTag(LogTag);
            // Counterpart of MapInitialize. Dispose calls this once behind its isDisposed guard,
            // but direct calls here go straight to the native core with no such guard.
            ErrorCode.MAP_BUILDER_RET returnCode = ErrorCode.GetErrorCodeForMapBuilder(
                Interop.libSTFMCore.mapFinalize());
            Logger.EndTag(LogTag);
            return returnCode;
        }

        /// <summary>
        /// Refresh the Map.
        /// </summary>
        /// <param name="deviceList">The deviceList config </param>
        /// <param name="roomList">The roomList config</param>
        /// <param name="locationId">The locationId config</param>
        /// <since_tizen> 6 </since_tizen>
        public ErrorCode.MAP_BUILDER_RET RefreshMap(List<DeviceData> deviceList,
            List<RoomData> roomList, string locationId = "")
        {
            // Both lists are required because their Count values size the arrays below. An empty
            // list is accepted and simply produces zero-length arrays for the native call.
            if (deviceList == null || roomList == null)
            {
                Tizen.Log.Error(LogTag, Logger.LogColor.Red + "device list or room list is null" + Logger.LogColor.Reset);
                return ErrorCode.MAP_BUILDER_RET.MAP_BUILDER_ERR_DATA_IS_INVALID;
            }

            Tizen.Log.Info(LogTag, string.Format("RefreshMap Start, deviceList size: [{0}], roomList size: [{1}]",
                deviceList.Count, roomList.Count));

            // Each DeviceData becomes one CSDeviceData record in list order, and the record's id
            // is its index in this list.
            CSDeviceData[] csDeviceList = getCSDeviceListData(deviceList);

            // Allocated with one empty slot per room; getCSRoomListData fills every slot through
            // its ref parameter.
            CSRoomData[] csRoomList = new CSRoomData[roomList.Count];

            // The totals size the flat vertex arrays: every room's plane points are laid end to
            // end, and each wall segment contributes two points. Example: plane lists of 4 and 3
            // points give 7; rooms with 3 and 0 wall segments give 6.
            int planeVerticesTotalSize = getRoomPlaneVerticeListSize(roomList);
            int wallVerticesTotalSize = getRoomWallVerticeListSize(roomList);
            Position2DInt[] planeList = new Position2DInt[planeVerticesTotalSize];
            // The per-room count arrays let the native side cut the flat vertex arrays back into
            // rooms; index i of each count array matches csRoomList[i].
            int[] planeVerticesSize = new int[roomList.Count];
            Position2DInt[] wallList = new Position2DInt[wallVerticesTotalSize];
            int[] wallVerticesSize = new int[roomList.Count];
            // Must run after the arrays above are sized, because it writes into them at running
            // offsets and never resizes them.
            getCSRoomListData(roomList, ref csRoomList, ref planeList, ref planeVerticesSize,
                ref wallList, ref wallVerticesSize);

            Tizen.Log.Info(LogTag, string.Format("Start to refreshMap, deviceList size: [{0}], roomList size: [{1}]",
                csDeviceList.Length, csRoomList.Length));

            // All arrays go to the native core in one call, each with its element count so the
            // core knows how far to read. locationId defaults to an empty string when the caller
            // omits it.
            ErrorCode.MAP_BUILDER_RET returnCode = ErrorCode.GetErrorCodeForMapBuilder(
                Interop.libSTFMCore.refreshMap(locationId, csDeviceList, csDeviceList.Length,
                csRoomList, csRoomList.Length, planeList, planeVerticesSize, planeVerticesTotalSize,
                wallList, wallVerticesSize, wallVerticesTotalSize));

            Logger.EndTag(LogTag);
            return returnCode;
        }

        /// <summary>
        /// Checks whether the MAP is initialized for the given location.
        /// </summary>
        /// <param name="locationId">The locationId config</param>
        /// <since_tizen> 6 </since_tizen>
        public bool IsInitialized(string locationId)
        {
            // Asks the native core directly about the given location. Unlike most methods here
            // there is no error code, only the boolean the core returns.
            bool status = Interop.libSTFMCore.isInitialized(locationId);
            Tizen.Log.Info(LogTag, string.Format("Location with ID: {0} initialization status: {1}", locationId, status));
            Logger.EndTag(LogTag);
            return status;
        }
        /// <summary>
        /// Gets the unassigned position from the given location id.
        /// </summary>
        /// <param name="x">to x config</param>
        /// <param name="y">to y config</param>
        /// <param name="locationId">a current location id</param>
        /// <param name="isLandscape">to landscape or portrait</param>
        /// <since_tizen> 6 </since_tizen>
        public ErrorCode.MAP_BUILDER_RET GetUnassignedPosition(ref int x, ref int y, string locationId,
            bool isLandscape = true)
        {
            Tizen.Log.Info(LogTag, "Start to getUnassignedPosition");

            // x and y are in-out: the caller's values go in and the core's values come back
            // through the same variables. isLandscape defaults to true when omitted.
            ErrorCode.MAP_BUILDER_RET returnCode = ErrorCode.GetErrorCodeForMapBuilder(
                Interop.libSTFMCore.getUnassignedPosition(locationId, ref x, ref y, isLandscape));

            // Logged after the call whatever the result, so on failure the logged values are
            // whatever the variables hold at that point.
            Tizen.Log.Info(LogTag, string.Format("The unassigned position x: {0}, y: {1}", x, y));

            Logger.EndTag(LogTag);
            return returnCode;
        }

        /// <summary>
        /// Gets the room centroid from the given location id and room id.
        /// </summary>
        /// <param name="locationId">The location id config</param>
        /// <param name="roomId">The room Id config</param>
        /// <param name="x">The x config</param>
        /// <param name="y">The y config</param>
        /// <param name="labelSize">The label size config</param>
        /// <since_tizen> 6 </since_tizen>
        public ErrorCode.MAP_BUILDER_RET GetRoomCentroid(string locationId, string roomId, ref int x, ref int y, ref int labelSize)
        {
            Tizen.Log.Info(LogTag, "Start to GetRoomCentroid, locationId: " + locationId + ", roomId: " + roomId);

            // x, y and labelSize come back through ref parameters; they should be trusted only
            // when the returned code signals success.
            ErrorCode.MAP_BUILDER_RET returnCode = ErrorCode.GetErrorCodeForMapBuilder(
                Interop.libSTFMCore.getRoomCentroid(locationId, roomId, ref x, ref y, ref labelSize));

            Tizen.Log.Info(LogTag, string.Format("The centroid x: {0}, y: {1}, labelSize : {2}", x, y, labelSize));

            Logger.EndTag(LogTag);
            return returnCode;
        }

        /// <summary>
        /// Create a default map.
        /// </summary>
        /// <param name="locationId">The location id config</param>
        /// <param name="deviceList"> The device list config</param>
        /// <param name="roomList">The room list config</param>
        /// <since_tizen> 6 </since_tizen>
        public ErrorCode.MAP_BUILDER_RET CreateDefaultMap(string locationId, ref List<DeviceData> deviceList,
            ref List<RoomData> roomList)
        {
            Logger.StartTag(LogTag);

            // Each IntPtr is filled by the native core with a buffer it allocates, and the int
            // after it receives that buffer's element count. The plane and wall Size pointers hold
            // one count per room; the TotalSize ints hold the flat vertex totals.
            IntPtr outputDeviceDataArray = new IntPtr();
            int outputDeviceDataArraySize = 0;
            IntPtr outputRoomDataArray = new IntPtr();
            int outputRoomDataArraySize = 0;
            IntPtr outputPlaneVertices = new IntPtr();
            int outputPlaneTotalSize = 0;
            IntPtr outputPlaneVerticesSize = new IntPtr();
            IntPtr outputWallVertices = new IntPtr();
            int outputWallTotalSize = 0;
            IntPtr outputWallVerticesSize = new IntPtr();

            // The core builds the default map for locationId and returns devices, rooms, and
            // flattened plane and wall vertices in its own memory.
            ErrorCode.MAP_BUILDER_RET returnCode = ErrorCode.GetErrorCodeForMapBuilder(
                Interop.libSTFMCore.createDefaultMap(locationId, out outputDeviceDataArray,
                ref outputDeviceDataArraySize, out outputRoomDataArray, ref outputRoomDataArraySize,
                out outputPlaneVertices, out outputPlaneVerticesSize, ref outputPlaneTotalSize,
                out outputWallVertices, out outputWallVerticesSize, ref outputWallTotalSize));

            // The caller's lists are replaced only on success; on failure the ref arguments keep
            // the lists that were passed in.
            if (ErrorCode.IsSuccessReturnCode(returnCode))
            {
                deviceList = getDeviceListData(outputDeviceDataArray, outputDeviceDataArraySize);
                roomList = getRoomListData(outputRoomDataArray, outputRoomDataArraySize, outputPlaneVertices,
                    outputPlaneVerticesSize, outputPlaneTotalSize, outputWallVertices, outputWallVerticesSize,
                    outputWallTotalSize);
            }

            // Native buffers are released after copying, each guarded by its count, so a zero
            // count is taken to mean no buffer was handed out. Each vertex buffer and its per-room
            // count buffer are released together under the vertex total.
            if (outputDeviceDataArraySize > 0)
            {
                Interop.libSTFMCore.freeAllocatedData(outputDeviceDataArray);
            }
            if (outputRoomDataArraySize > 0)
            {
                Interop.libSTFMCore.freeAllocatedData(outputRoomDataArray);
            }
            if (outputPlaneTotalSize > 0)
            {
                Interop.libSTFMCore.freeAllocatedData(outputPlaneVertices);
                Interop.libSTFMCore.freeAllocatedData(outputPlaneVerticesSize);
            }
            if (outputWallTotalSize > 0)
            {
                Interop.libSTFMCore.freeAllocatedData(outputWallVertices);
                Interop.libSTFMCore.freeAllocatedData(outputWallVerticesSize);
            }

            Logger.EndTag(LogTag);
            return returnCode;
        }

        /// <summary>
        /// Adds the device to the new map.
        /// </summary>
        /// <param name="addedDeviceData">The added device data config</param>
        /// <param name="updatedDeviceList">The updated device data config</param>
        /// <since_tizen> 6 </since_tizen>
        public ErrorCode.MAP_BUILDER_RET AddNewDevice(DeviceData addedDeviceData, ref List<DeviceData> updatedDeviceList)
        {
            Tizen.Log.Info(LogTag, "AddNewDevice Start， deviceId: " + addedDeviceData.deviceId + ", deviceName: " +
                addedDeviceData.deviceName + ", roomId: " + addedDeviceData.roomId +
                ", type: " + addedDeviceData.type);

            Tizen.Log.Info(LogTag, string.Format("size - x ：{0}, y : {1}, z : {2}",
                addedDeviceData.size.x, addedDeviceData.size.y,
                addedDeviceData.size.z));

            ErrorCode.MAP_BUILDER_RET returnCode = ErrorCode.MAP_BUILDER_RET.MAP_BUILDER_RET_NONE;

            // The native call takes the device size as a pointer to unmanaged memory, so a block
            // sized for Position3DInt is allocated to hold a copy of addedDeviceData.size.
            IntPtr deviceSizePtr = Marshal.AllocHGlobal(Marshal.SizeOf<Position3DInt>(addedDeviceData.size));

            string locationId = addedDeviceData.locationId;
            try
            {
                // The last argument is false because the newly allocated block holds no earlier
                // structure whose contents would need releasing first.
                Marshal.StructureToPtr(addedDeviceData.size, deviceSizePtr, false);

                IntPtr outputDeviceDataArray = new IntPtr();
                int outputDeviceDataArraySize = 0;

                // The core places the device in locationId and returns the whole updated device
                // list for it, not only the new device.
                returnCode = ErrorCode.GetErrorCodeForMapBuilder(
                    Interop.libSTFMCore.addNewDevice(locationId, addedDeviceData.deviceId, addedDeviceData.deviceName,
                    addedDeviceData.roomId, addedDeviceData.type, deviceSizePtr, out outputDeviceDataArray,
                    ref outputDeviceDataArraySize));

                if (ErrorCode.IsSuccessReturnCode(returnCode))
                {
                    updatedDeviceList = getDeviceListData(outputDeviceDataArray, outputDeviceDataArraySize);
                }

                // The returned device buffer belongs to the native core and goes back through its
                // own release routine. The size block came from AllocHGlobal and is released with
                // FreeHGlobal in finally; the two release paths are not interchangeable.
                if (outputDeviceDataArraySize > 0)
                {
                    Interop.libSTFMCore.freeAllocatedData(outputDeviceDataArray);
                }
            }
            finally
            {
                // Runs even if marshaling or the native call throws, so the HGlobal block is
                // always released.
                Marshal.FreeHGlobal(deviceSizePtr);
            }

            Logger.EndTag(LogTag);
            return returnCode;
        }
        
        /// <summary>
        /// Removes the added device.
        /// </summary>
        /// <param name="deviceId">The device id config</param>
        /// <param name="deviceList">The device list config</param>
        /// <since_tizen> 6 </since_tizen>
        public ErrorCode.MAP_BUILDER_RET RemoveDevice(string deviceId, ref List<DeviceData> deviceList)
        {
            Tizen.Log.Info(LogTag, "RemoveDevice Start, deviceId: " + deviceId);

            IntPtr outputDeviceDataArray = new IntPtr();
            int outputDeviceDataArraySize = 0;

            ErrorCode.MAP_BUILDER_RET returnCode = ErrorCode.GetErrorCodeForMapBuilder(
                Interop.libSTFMCore.removeDevice(deviceId, out outputDeviceDataArray, ref outputDeviceDataArraySize));

            if (ErrorCode.IsSuccessReturnCode(returnCode))
            {
                deviceList = getDeviceListData(outputDeviceDataArray, outputDeviceDataArraySize);
            }

            if (outputDeviceDataArraySize > 0)
            {
                Interop.libSTFMCore.freeAllocatedData(outputDeviceDataArray);
            }

            Logger.EndTag(LogTag);

            return returnCode;
        }

        /// <summary>
        /// Updates the device for move.
        /// </summary>
        /// <param name="deviceData">The device data config</param>
        /// <param name="updatedDeviceList">The updated device list config</param>
        /// <since_tizen> 6 </since_tizen>
        public ErrorCode.MAP_BUILDER_RET UpdateDeviceForMove(DeviceData deviceData,
            ref List<DeviceData> updatedDeviceList)
        {
            // Declared before try so that it is still in scope after it. The native call's result
            // overwrites this initial value.
            ErrorCode.MAP_BUILDER_RET returnCode = ErrorCode.MAP_BUILDER_RET.MAP_BUILDER_RET_NONE;

            // Size and position each reach native code as pointers to their own unmanaged copy.
            // Both blocks are released together in finally.
            IntPtr deviceSizePtr = Marshal.AllocHGlobal(Marshal.SizeOf<Position3DInt>(deviceData.size));
            IntPtr devicePositionPtr = Marshal.AllocHGlobal(Marshal.SizeOf<Position3DInt>(deviceData.position));

            string locationId = deviceData.locationId;
            try
            {
                Marshal.StructureToPtr(deviceData.size, deviceSizePtr, false);
                // Copies both structs into their new blocks; false because neither block holds an
                // earlier structure.
                Marshal.StructureToPtr(deviceData.position, devicePositionPtr, false);

                IntPtr outputDeviceDataArray = new IntPtr();
                int outputDeviceDataArraySize = 0;

                // The move is described by the full device record plus its new position, and the
                // core answers with the updated device list for that location.
                returnCode = ErrorCode.GetErrorCodeForMapBuilder(
                    Interop.libSTFMCore.updateDeviceForMove(locationId, deviceData.deviceId, deviceData.deviceName,
                    deviceData.roomId, deviceData.type, deviceSizePtr,
                    devicePositionPtr, out outputDeviceDataArray, ref outputDeviceDataArraySize));

                if (ErrorCode.IsSuccessReturnCode(returnCode))
                {
                    updatedDeviceList = getDeviceListData(outputDeviceDataArray, outputDeviceDataArraySize);
                }

                // The count is logged whatever the result, which shows whether a buffer will be
                // released below.
                Tizen.Log.Info(LogTag, "outputArraySize: " + outputDeviceDataArraySize.ToString());

                if (outputDeviceDataArraySize > 0)
                {
                    Interop.libSTFMCore.freeAllocatedData(outputDeviceDataArray);
                }
            }
            finally
            {
                // Both blocks are released here on every path, including when the native call
                // throws.
                Marshal.FreeHGlobal(deviceSizePtr);
                Marshal.FreeHGlobal(devicePositionPtr);
            }

            Logger.EndTag(LogTag);

            return returnCode;
        }

        /// <summary>
        ///  Adds a new room to the current map.
        /// </summary>
        /// <param name="roomData">The room data config</param>
        /// <since_tizen> 6 </since_tizen>
        public ErrorCode.MAP_BUILDER_RET AddNewRoom(ref RoomData roomData)
        {
            Tizen.Log.Info(LogTag, "AddNewRoom Start, roomId: " + roomData.roomId + ", roomName: " + roomData.roomName);

            // Same output layout as createDefaultMap without the device buffers: room records,
            // flat plane and wall vertices, and per-room count buffers.
            IntPtr outputRoomDataArray = new IntPtr();
            int outputRoomDataArraySize = 0;
            IntPtr outputPlaneVertices = new IntPtr();
            IntPtr outputPlaneVerticesSize = new IntPtr();
            int outputPlaneVerticesTotalSize = 0;
            IntPtr outputWallVertices = new IntPtr();
            IntPtr outputWallVerticesSize = new IntPtr();
            int outputWallVerticesTotalSize = 0;

            // The core creates a room from the id and name in roomData.locationId and returns it
            // in the flattened room layout, with its geometry.
            ErrorCode.MAP_BUILDER_RET returnCode = ErrorCode.GetErrorCodeForMapBuilder(
                Interop.libSTFMCore.addNewRoom(roomData.locationId, roomData.roomId, roomData.roomName, out outputRoomDataArray,
                ref outputRoomDataArraySize, out outputPlaneVertices, out outputPlaneVerticesSize, ref outputPlaneVerticesTotalSize,
                out outputWallVertices, out outputWallVerticesSize, ref outputWallVerticesTotalSize));

            if (ErrorCode.IsSuccessReturnCode(returnCode))
            {
                List<RoomData> list = getRoomListData(outputRoomDataArray, outputRoomDataArraySize, outputPlaneVertices,
                    outputPlaneVerticesSize, outputPlaneVerticesTotalSize, outputWallVertices, outputWallVerticesSize,
                    outputWallVerticesTotalSize);
                // On success this takes the first decoded room, so it relies on the core returning
                // at least one. The clone replaces the caller's RoomData with the core's version,
                // including vertices and centroid.
                roomData = list[0].Clone();
            }

            // Release follows the same count guards as CreateDefaultMap; the decoded list was
            // already copied out above.
            if (outputRoomDataArraySize > 0)
            {
                Interop.libSTFMCore.freeAllocatedData(outputRoomDataArray);
            }
            if (outputPlaneVerticesTotalSize > 0)
            {
                Interop.libSTFMCore.freeAllocatedData(outputPlaneVertices);
                Interop.libSTFMCore.freeAllocatedData(outputPlaneVerticesSize);
            }
            if (outputWallVerticesTotalSize > 0)
            {
                Interop.libSTFMCore.freeAllocatedData(outputWallVertices);
                Interop.libSTFMCore.freeAllocatedData(outputWallVerticesSize);
            }

            Logger.EndTag(LogTag);

            return returnCode;
        }

        /// <summary>
        /// removes the added room.
        /// </summary>
        /// <param name="roomId">The room id config</param>
        /// <param name="targetRoomId">The target room id config</param>
        /// <param name="deviceList"> The device list config</param>
        /// <since_tizen> 6 </since_tizen>
        public ErrorCode.MAP_BUILDER_RET RemoveRoom(string roomId, string targetRoomId, ref List<DeviceData> deviceList)
        {
            Tizen.Log.Info(LogTag, "RemoveRoom Start, roomId: " + roomId + ", targetRoomId: " + targetRoomId);

            IntPtr outputDeviceDataArray = new IntPtr();
            int outputDeviceDataArraySize = 0;

            // roomId and targetRoomId are passed to the core as given, and the core returns a
            // device list in a native buffer.
            ErrorCode.MAP_BUILDER_RET returnCode = ErrorCode.GetErrorCodeForMapBuilder(
                Interop.libSTFMCore.removeRoom(roomId, targetRoomId, out outputDeviceDataArray, ref outputDeviceDataArraySize));

            if (ErrorCode.IsSuccessReturnCode(returnCode))
            {
                deviceList = getDeviceListData(outputDeviceDataArray, outputDeviceDataArraySize);
            }
            else
            {
                // Unlike the other list-returning methods, a failure here still replaces the
                // caller's list, with an empty one, so the caller never keeps its previous list
                // after this call.
                deviceList = new List<DeviceData>();
            }

            if (outputDeviceDataArraySize > 0)
            {
                Interop.libSTFMCore.freeAllocatedData(outputDeviceDataArray);
            }

            Logger.EndTag(LogTag);
            return returnCode;
        }

        /// <summary>
        /// Clears the map.
        /// </summary>
        /// <param name="locationId">The location id config</param>
        /// <since_tizen> 6 </since_tizen>
        public ErrorCode.MAP_BUILDER_RET ClearMap(string locationId)
        {
            Logger.StartTag(LogTag);

            // The map is cleared by location id alone. No output buffers are involved, so nothing
            // needs releasing.
            ErrorCode.MAP_BUILDER_RET returnCode = ErrorCode.GetErrorCodeForMapBuilder(
                Interop.libSTFMCore.clearMapByLocationId(locationId));

            Logger.EndTag(LogTag);

            return returnCode;
        }

        /// <summary>
        ///  Parses the json for type of communication.
        /// </summary>
        /// <param name="allMapJson">the all Map json config</param>
        /// <since_tizen> 6 </since_tizen>
        public RendaVan.STMapModel.Communication.CommonDefine.MobileRequestType
            ParseJsonForCommunicationType(string allMapJson)
        {
            Logger.StartTag(LogTag);

            int outputAppRequestType = 0;
            // This raw integer is checked directly instead of going through
            // GetErrorCodeForMapBuilder, and any nonzero value counts as failure.
            int returnCode = Interop.libSTFMCore.parseJsonForCommunicationType(allMapJson, ref outputAppRequestType);
            if (returnCode != 0)
            {
                // A failed parse returns FM_REQ_NONE, the same value a caller would get for a
                // request that carries no type.
                return RendaVan.STMapModel.Communication.CommonDefine.MobileRequestType.FM_REQ_NONE;
            }

            // The integer type code from the core is translated to MobileRequestType by
            // CommonDefine.GetFMCmdType.
            RendaVan.STMapModel.Communication.CommonDefine.MobileRequestType mobileRequestType
                = RendaVan.STMapModel.Communication.CommonDefine.GetFMCmdType(outputAppRequestType);

            Logger.EndTag(LogTag);
            return mobileRequestType;
        }

        /// <summary>
        /// Parses the json for map data res.
        /// </summary>
        /// <param name="allMapJson">the all map json config</param>
        /// <param name="deviceList">the device list config</param>
        /// <param name="roomList">the room list config</param>
        /// <since_tizen> 6 </since_tizen>
        public ErrorCode.MAP_BUILDER_RET ParseJsonForMapDataRes(string allMapJson,
            ref List<DeviceData> deviceList, ref List<RoomData> roomList)
        {
            Logger.StartTag(LogTag);

            IntPtr outputDeviceDataArray = new IntPtr();
            int outputDeviceDataArraySize = 0;
            IntPtr outputRoomDataArray = new IntPtr();
            int outputRoomDataArraySize = 0;
            IntPtr outputPlaneVertices = new IntPtr();
            int outputPlaneTotalSize = 0;
            IntPtr outputPlaneVerticesSize = new IntPtr();
            IntPtr outputWallVertices = new IntPtr();
            int outputWallTotalSize = 0;
            IntPtr outputWallVerticesSize = new IntPtr();

            // Decodes a map data response into the same flattened device, room and vertex buffers
            // that createDefaultMap returns, so the same readers can rebuild both lists.
            ErrorCode.MAP_BUILDER_RET returnCode = ErrorCode.GetErrorCodeForMapBuilder(
                Interop.libSTFMCore.parseJsonForMapDataRes(allMapJson, out outputDeviceDataArray,
                ref outputDeviceDataArraySize, out outputRoomDataArray, ref outputRoomDataArraySize,
                out outputPlaneVertices, out outputPlaneVerticesSize, ref outputPlaneTotalSize,
                out outputWallVertices, out outputWallVerticesSize, ref outputWallTotalSize));

            // Success is tested as enum value zero rather than with IsSuccessReturnCode, and the
            // caller's lists are replaced only in that case.
            if (0 == (int)returnCode)
            {
                deviceList = getDeviceListData(outputDeviceDataArray, outputDeviceDataArraySize);
                roomList = getRoomListData(outputRoomDataArray, outputRoomDataArraySize, outputPlaneVertices,
                    outputPlaneVerticesSize, outputPlaneTotalSize, outputWallVertices, outputWallVerticesSize,
                    outputWallTotalSize);
            }

            // All six buffers are released without count checks, on success and failure alike.
            Interop.libSTFMCore.freeAllocatedData(outputDeviceDataArray);
            Interop.libSTFMCore.freeAllocatedData(outputRoomDataArray);
            Interop.libSTFMCore.freeAllocatedData(outputPlaneVertices);
            Interop.libSTFMCore.freeAllocatedData(outputPlaneVerticesSize);
            Interop.libSTFMCore.freeAllocatedData(outputWallVertices);
            Interop.libSTFMCore.freeAllocatedData(outputWallVerticesSize);

            Logger.EndTag(LogTag);
            return returnCode;
        }

        /// <summary>
        /// Parses the json for launch req.
        /// </summary>
        /// <param name="allMapJson">the all map json config</param>
        /// <since_tizen> 6 </since_tizen>
        public ErrorCode.MAP_BUILDER_RET ParseJsonForLaunchReq(string allMapJson)
        {
            Logger.StartTag(LogTag);

            Tizen.Log.Info(LogTag, "The input json: \n" + allMapJson);

            ErrorCode.MAP_BUILDER_RET returnCode = ErrorCode.GetErrorCodeForMapBuilder(
                Interop.libSTFMCore.parseJsonForLaunchReq(allMapJson));

            Logger.EndTag(LogTag);

            return returnCode;
        }

        /// <summary>
        ///  Parses the json for create room req.
        /// </summary>
        /// <param name="allMapJson">the all map json config</param>
        /// <param name="outputVersion"> the output version config</param>
        /// <param name="outputMobileDeviceIdStr">the output Mobile Device Id config</param>
        /// <param name="outputRoomNameStr">the output room name config</param>
        /// <param name="outputLocationIdStr">the output location id config</param>
        /// <since_tizen> 6 </since_tizen>
        public ErrorCode.MAP_BUILDER_RET ParseJsonForCreateRoomReq(string allMapJson, ref int outputVersion,
            ref string outputMobileDeviceIdStr, ref string outputRoomNameStr, ref string outputLocationIdStr)
        {
            Logger.StartTag(LogTag);

            // Each string arrives as a native buffer pointer plus a length. The lengths are only
            // logged; the strings are read up to their terminating null.
            IntPtr outputMobileDeviceId = new IntPtr();
            int outputMobileDeviceIdLen = 0;
            IntPtr outputRoomName = new IntPtr();
            int outputRoomNameLen = 0;
            IntPtr outputLocationId = new IntPtr();
            int outputLocationIdLen = 0;

            // outputVersion is written through ref, and the three string pointers are filled by
            // the core.
            ErrorCode.MAP_BUILDER_RET returnCode = ErrorCode.GetErrorCodeForMapBuilder(
                Interop.libSTFMCore.parseJsonForCreateRoomReq(allMapJson, ref outputVersion, out outputMobileDeviceId,
                ref outputMobileDeviceIdLen, out outputRoomName, ref outputRoomNameLen, out outputLocationId,
                ref outputLocationIdLen));

            Tizen.Log.Info(LogTag, "outputMobileDeviceIdLen is: " + outputMobileDeviceIdLen.ToString());
            // PtrToStringAnsi reads a null-terminated single-byte string and returns null for a
            // zero pointer, so a ref string can come back null.
            outputMobileDeviceIdStr = Marshal.PtrToStringAnsi(outputMobileDeviceId);

            Tizen.Log.Info(LogTag, "outputRoomNameLen is: " + outputRoomNameLen.ToString());
            outputRoomNameStr = Marshal.PtrToStringAnsi(outputRoomName);

            Tizen.Log.Info(LogTag, "outputLocationIdLen is: " + outputLocationIdLen.ToString());
            outputLocationIdStr = Marshal.PtrToStringAnsi(outputLocationId);

            Tizen.Log.Info(LogTag, string.Format("outputVersion : {0}", outputVersion));
            Tizen.Log.Info(LogTag, "outputMobileDeviceId : " + outputMobileDeviceIdStr);
            Tizen.Log.Info(LogTag, "outputRoomName : " + outputRoomNameStr);
            Tizen.Log.Info(LogTag, "outputLocationId : " + outputLocationIdStr);

            // The strings were copied into managed memory above, so their native buffers can be
            // released before returning.
            Interop.libSTFMCore.freeAllocatedData(outputMobileDeviceId);
            Interop.libSTFMCore.freeAllocatedData(outputRoomName);
            Interop.libSTFMCore.freeAllocatedData(outputLocationId);

            Logger.EndTag(LogTag);
            return returnCode;
        }

        /// <summary>
        ///  Parses the json for rename room req.
        /// </summary>
        /// <param name="allMapJson">the all map json config</param>
        /// <param name="outputVersion"> the output version config</param>
        /// <param name="outputMobileDeviceIdStr">the output Mobile Device Id config</param>
        /// <param name="outputRoomIdStr">the output room Id config</param>
        /// <param name="outputRoomNameStr">the output room name config</param>
        /// <param name="outputLocationIdStr">the output location id config</param>
        /// <since_tizen> 6 </since_tizen>
        public ErrorCode.MAP_BUILDER_RET ParseJsonForRenameRoomReq(string allMapJson, ref int outputVersion,
            ref string outputMobileDeviceIdStr, ref string outputRoomIdStr, ref string outputRoomNameStr,
            ref string outputLocationIdStr)
        {
            Logger.StartTag(LogTag);

            IntPtr outputMobileDeviceId = new IntPtr();
            int outputMobileDeviceIdLen = 0;
            IntPtr outputRoomId = new IntPtr();
            int outputRoomIdLen = 0;
            IntPtr outputRoomName = new IntPtr();
            int outputRoomNameLen = 0;
            IntPtr outputLocationId = new IntPtr();
            int outputLocationIdLen = 0;

            // Same pattern as the create-room parse, with an extra room id string between the
            // mobile device id and the room name.
            ErrorCode.MAP_BUILDER_RET returnCode = ErrorCode.GetErrorCodeForMapBuilder(
                Interop.libSTFMCore.parseJsonForRenameRoomReq(allMapJson, ref outputVersion, out outputMobileDeviceId,
                ref outputMobileDeviceIdLen, out outputRoomId, ref outputRoomIdLen, out outputRoomName,
                ref outputRoomNameLen, out outputLocationId, ref outputLocationIdLen));

            Tizen.Log.Info(LogTag, "outputMobileDeviceIdLen is: " + outputMobileDeviceIdLen.ToString());
            outputMobileDeviceIdStr = Marshal.PtrToStringAnsi(outputMobileDeviceId);

            Tizen.Log.Info(LogTag, "outputRoomIdLen is: " + outputRoomIdLen.ToString());
            outputRoomIdStr = Marshal.PtrToStringAnsi(outputRoomId);

            Tizen.Log.Info(LogTag, "outputRoomNameLen is: " + outputRoomNameLen.ToString());
            outputRoomNameStr = Marshal.PtrToStringAnsi(outputRoomName);

            Tizen.Log.Info(LogTag, "outputLocationIdLen is: " + outputLocationIdLen.ToString());
            outputLocationIdStr = Marshal.PtrToStringAnsi(outputLocationId);

            Tizen.Log.Info(LogTag, string.Format("outputVersion : {0}", outputVersion));
            Tizen.Log.Info(LogTag, "outputMobileDeviceId : " + outputMobileDeviceIdStr);
            Tizen.Log.Info(LogTag, "outputRoomId : " + outputRoomIdStr);
            Tizen.Log.Info(LogTag, "outputRoomName : " + outputRoomNameStr);
            Tizen.Log.Info(LogTag, "outputLocationId : " + outputLocationIdStr);

            Interop.libSTFMCore.freeAllocatedData(outputMobileDeviceId);
            Interop.libSTFMCore.freeAllocatedData(outputRoomId);
            Interop.libSTFMCore.freeAllocatedData(outputRoomName);
            Interop.libSTFMCore.freeAllocatedData(outputLocationId);

            Logger.EndTag(LogTag);
            return returnCode;
        }

        /// <summary>
        /// Parses the json for delete room req.
        /// </summary>
        /// <param name="allMapJson">the all map json config</param>
        /// <param name="outputVersion">the output version config</param>
        /// <param name="outputMobileDeviceIdStr">the output mobile device id config</param>
        /// <param name="outputRoomIdStr">the output room id config</param>
        /// <param name="outputRoomTargetRoomIdStr">the output room target room id config</param>
        /// <param name="outputLocationIdStr">the output location id config</param>
        /// <since_tizen> 6 </since_tizen>
        public ErrorCode.MAP_BUILDER_RET ParseJsonForDeleteRoomReq(string allMapJson, ref int outputVersion,
            ref string outputMobileDeviceIdStr, ref string outputRoomIdStr,
            ref string outputRoomTargetRoomIdStr, ref string outputLocationIdStr)
        {
            Logger.StartTag(LogTag);

            IntPtr outputMobileDeviceId = new IntPtr();
            int outputMobileDeviceIdLen = 0;
            IntPtr outputRoomId = new IntPtr();
            int outputRoomIdLen = 0;
            IntPtr outputTargetRoomId = new IntPtr();
            int outputTargetRoomIdLen = 0;
            IntPtr outputLocationId = new IntPtr();
            int outputLocationIdLen = 0;

            // Same pattern as the rename parse; the third string is the target room id rather than
            // a room name.
            ErrorCode.MAP_BUILDER_RET returnCode = ErrorCode.GetErrorCodeForMapBuilder(
                Interop.libSTFMCore.parseJsonForDeleteRoomReq(allMapJson, ref outputVersion, out outputMobileDeviceId,
                ref outputMobileDeviceIdLen, out outputRoomId, ref outputRoomIdLen, out outputTargetRoomId,
                ref outputTargetRoomIdLen, out outputLocationId, ref outputLocationIdLen));

            Tizen.Log.Info(LogTag, "outputMobileDeviceIdLen is: " + outputMobileDeviceIdLen.ToString());
            outputMobileDeviceIdStr = Marshal.PtrToStringAnsi(outputMobileDeviceId);

            Tizen.Log.Info(LogTag, "outputRoomIdLen is: " + outputRoomIdLen.ToString());
            outputRoomIdStr = Marshal.PtrToStringAnsi(outputRoomId);

            Tizen.Log.Info(LogTag, "outputRoomNameLen is: " + outputTargetRoomIdLen.ToString());
            outputRoomTargetRoomIdStr = Marshal.PtrToStringAnsi(outputTargetRoomId);

            Tizen.Log.Info(LogTag, "outputLocationIdLen is: " + outputLocationIdLen.ToString());
            outputLocationIdStr = Marshal.PtrToStringAnsi(outputLocationId);

            Tizen.Log.Info(LogTag, string.Format("outputVersion : {0}", outputVersion));
            Tizen.Log.Info(LogTag, "outputMobileDeviceId : " + outputMobileDeviceIdStr);
            Tizen.Log.Info(LogTag, "outputRoomId : " + outputRoomIdStr);
            Tizen.Log.Info(LogTag, "outputRoomTargetRoomId : " + outputRoomTargetRoomIdStr);
            Tizen.Log.Info(LogTag, "outputLocationId : " + outputLocationIdStr);

            Interop.libSTFMCore.freeAllocatedData(outputMobileDeviceId);
            Interop.libSTFMCore.freeAllocatedData(outputRoomId);
            Interop.libSTFMCore.freeAllocatedData(outputTargetRoomId);
            Interop.libSTFMCore.freeAllocatedData(outputLocationId);

            Logger.EndTag(LogTag);
            return returnCode;
        }

        /// <summary>
        /// Parses the json for load map req.
        /// </summary>
        /// <param name="allMapJson">the all map json config</param>
        /// <param name="outputVersion">the output version config</param>
        /// <param name="outputMobileDeviceIdStr">the output  mobile device Id config</param>
        /// <param name="outputLocationIdStr">the output locatin id config</param>
        /// <since_tizen> 6 </since_tizen>
        public ErrorCode.MAP_BUILDER_RET ParseJsonForLoadMapReq(string allMapJson, ref int outputVersion,
            ref string outputMobileDeviceIdStr, ref string outputLocationIdStr)
        {
            Logger.StartTag(LogTag);

            IntPtr outputMobileDeviceId = new IntPtr();
            int outputMobileDeviceIdLen = 0;
            IntPtr outputLocationId = new IntPtr();
            int outputLocationIdLen = 0;

            // Only the version, mobile device id and location id are extracted for a load map
            // request.
            ErrorCode.MAP_BUILDER_RET returnCode = ErrorCode.GetErrorCodeForMapBuilder(
                Interop.libSTFMCore.parseJsonForLoadMapReq(allMapJson, ref outputVersion, out outputMobileDeviceId,
                ref outputMobileDeviceIdLen, out outputLocationId, ref outputLocationIdLen));

            Tizen.Log.Info(LogTag, "outputMobileDeviceIdLen is: " + outputMobileDeviceIdLen.ToString());
            outputMobileDeviceIdStr = Marshal.PtrToStringAnsi(outputMobileDeviceId);

            Tizen.Log.Info(LogTag, "outputLocationIdLen is: " + outputLocationIdLen.ToString());
            outputLocationIdStr = Marshal.PtrToStringAnsi(outputLocationId);

            Tizen.Log.Info(LogTag, string.Format("outputVersion : {0}", outputVersion));
            Tizen.Log.Info(LogTag, "outputMobileDeviceId : " + outputMobileDeviceIdStr);
            Tizen.Log.Info(LogTag, "outputLocationId : " + outputLocationIdStr);

            Interop.libSTFMCore.freeAllocatedData(outputMobileDeviceId);
            Interop.libSTFMCore.freeAllocatedData(outputLocationId);

            Logger.EndTag(LogTag);

            return returnCode;
        }

        /// <summary>
        ///  Parses the json for save map req.
        /// </summary>
        /// <param name="allMapJson">the all map json config</param>
        /// <param name="outputVersion">the output version config</param>
        /// <param name="outputMobileDeviceIdStr">the output mobile device id config</param>
        /// <param name="outputRoomList">the output room list config</param>
        /// <param name="outputDeviceList">the output device list config</param>
        /// <param name="outputLocationIdStr">the output location id config</param>
        /// <since_tizen> 6 </since_tizen>
        public ErrorCode.MAP_BUILDER_RET ParseJsonForSaveMapReq(string allMapJson, ref int outputVersion,
            ref string outputMobileDeviceIdStr, ref List<RoomData> outputRoomList, ref List<DeviceData> outputDeviceList,
            ref string outputLocationIdStr)
        {
            Logger.StartTag(LogTag);

            IntPtr outputDeviceData = new IntPtr();
            int outputDeviceDataArraySize = 0;
            IntPtr outputRoomData = new IntPtr();
            int outputRoomDataArraySize = 0;
            IntPtr outputPlaneVertices = new IntPtr();
            int outputPlaneTotalSize = 0;
            IntPtr outputPlaneVerticesSize = new IntPtr();
            IntPtr outputWallVertices = new IntPtr();
            int outputWallTotalSize = 0;
            IntPtr outputWallVerticesSize = new IntPtr();
            IntPtr outputMobileDeviceId = new IntPtr();
            int outputMobileDeviceIdLen = 0;
            IntPtr outputLocationId = new IntPtr();
            int outputLocationIdLen = 0;

            // Combines the string outputs of the other request parsers with the flattened map
            // buffers of the map data response.
            ErrorCode.MAP_BUILDER_RET returnCode = ErrorCode.GetErrorCodeForMapBuilder(
                Interop.libSTFMCore.parseJsonForSaveMapReq(allMapJson, ref outputVersion, out outputMobileDeviceId,
                ref outputMobileDeviceIdLen, out outputDeviceData, ref outputDeviceDataArraySize,
                out outputRoomData, ref outputRoomDataArraySize, out outputPlaneVertices, out outputPlaneVerticesSize,
                ref outputPlaneTotalSize, out outputWallVertices, out outputWallVerticesSize, ref outputWallTotalSize,
                out outputLocationId, ref outputLocationIdLen));

            // Lists and strings are assigned only when the enum value is zero. Otherwise the
            // caller's ref values stay as passed, and those are what the log lines below show.
            if (0 == (int)returnCode)
            {
                outputDeviceList = getDeviceListData(outputDeviceData, outputDeviceDataArraySize);
                outputRoomList = getRoomListData(outputRoomData, outputRoomDataArraySize,
                    outputPlaneVertices, outputPlaneVerticesSize, outputPlaneTotalSize,
                    outputWallVertices, outputWallVerticesSize, outputWallTotalSize);

                Tizen.Log.Info(LogTag, "outputMobileDeviceIdLen is: " + outputMobileDeviceIdLen.ToString());
                outputMobileDeviceIdStr = Marshal.PtrToStringAnsi(outputMobileDeviceId);

                Tizen.Log.Info(LogTag, "outputLocationIdLen is: " + outputLocationIdLen.ToString());
                outputLocationIdStr = Marshal.PtrToStringAnsi(outputLocationId);
            }

            // These lines log whatever the ref variables hold, so after a failed parse they show
            // the caller's own values.
            Tizen.Log.Info(LogTag, string.Format("outputVersion : {0}", outputVersion));
            Tizen.Log.Info(LogTag, "outputMobileDeviceId : " + outputMobileDeviceIdStr);
            Tizen.Log.Info(LogTag, "outputLocationId : " + outputLocationIdStr);

            // All eight native buffers are released unconditionally once copying is done.
            Interop.libSTFMCore.freeAllocatedData(outputMobileDeviceId);
            Interop.libSTFMCore.freeAllocatedData(outputLocationId);
            Interop.libSTFMCore.freeAllocatedData(outputDeviceData);
            Interop.libSTFMCore.freeAllocatedData(outputRoomData);
            Interop.libSTFMCore.freeAllocatedData(outputPlaneVertices);
            Interop.libSTFMCore.freeAllocatedData(outputPlaneVerticesSize);
            Interop.libSTFMCore.freeAllocatedData(outputWallVertices);
            Interop.libSTFMCore.freeAllocatedData(outputWallVerticesSize);

            Logger.EndTag(LogTag);
            return returnCode;
        }

        /// <summary>
        /// Parses the json for exit map req.
        /// </summary>
        /// <param name="allMapJson">the all map json config</param>
        /// <param name="outputVersion"> the output version config</param>
        /// <param name="outputMobileDeviceIdStr">the output mobile device id config</param>
        /// <param name="outputLocationIdStr">the output locatiion id config</param>
        /// <since_tizen> 6 </since_tizen>
        public ErrorCode.MAP_BUILDER_RET ParseJsonForExitMapReq(string allMapJson, ref int outputVersion,
            ref string outputMobileDeviceIdStr, ref string outputLocationIdStr)
        {
            Logger.StartTag(LogTag);

            IntPtr outputMobileDeviceId = new IntPtr();
            int outputMobileDeviceIdLen = 0;
            IntPtr outputLocationId = new IntPtr();
            int outputLocationIdLen = 0;

            // Same three outputs as the load map parse: version, mobile device id and location id.
            ErrorCode.MAP_BUILDER_RET returnCode = ErrorCode.GetErrorCodeForMapBuilder(
                Interop.libSTFMCore.parseJsonForExitMapReq(allMapJson, ref outputVersion, out outputMobileDeviceId,
                ref outputMobileDeviceIdLen, out outputLocationId, ref outputLocationIdLen));

            Tizen.Log.Info(LogTag, "outputMobileDeviceIdLen is: " + outputMobileDeviceIdLen.ToString());
            outputMobileDeviceIdStr = Marshal.PtrToStringAnsi(outputMobileDeviceId);

            Tizen.Log.Info(LogTag, "outputLocationIdLen is: " + outputLocationIdLen.ToString());
            outputLocationIdStr = Marshal.PtrToStringAnsi(outputLocationId);

            Tizen.Log.Info(LogTag, string.Format("outputVersion : {0}", outputVersion));
            Tizen.Log.Info(LogTag, "outputMobileDeviceId : " + outputMobileDeviceIdStr);
            Tizen.Log.Info(LogTag, "outputLocationId : " + outputLocationIdStr);

            Interop.libSTFMCore.freeAllocatedData(outputMobileDeviceId);
            Interop.libSTFMCore.freeAllocatedData(outputLocationId);

            Logger.EndTag(LogTag);

            return returnCode;
        }

        /// <summary>
        /// Generates the json for notify location list req.
        /// </summary>
        /// <param name="version">the version config</param>
        /// <param name="locationList">the location list config</param>
        /// <param name="outputJsonStr">the output json string config</param>
        /// <since_tizen> 6 </since_tizen>
        public ErrorCode.MAP_BUILDER_RET GenerateJsonForNotifyLocationListReq(int version,
            List<LocationData> locationList, ref string outputJsonStr)
        {
            // A null list is rejected before its Count is used to size the interop array.
            if (locationList == null)
            {
                Tizen.Log.Error(LogTag, Logger.LogColor.Red + "location list or room list is null" + Logger.LogColor.Reset);
                return ErrorCode.MAP_BUILDER_RET.MAP_BUILDER_ERR_DATA_IS_INVALID;
            }

            Tizen.Log.Info(LogTag, string.Format("GenerateJsonForNotifyLocationListReq Start, locationList size: [{0}]",
                locationList.Count));

            IntPtr outputJsonPtr = new IntPtr();
            int outputJsonLen = 0;

            // Location records carry only the id and name, copied in list order.
            CSLocationData[] csLocationList = getCSLocationListData(locationList);

            // The core builds the notification JSON from the version and the locations and returns
            // it in a native buffer together with its length.
            ErrorCode.MAP_BUILDER_RET returnCode = ErrorCode.GetErrorCodeForMapBuilder(
                Interop.libSTFMCore.generateJsonForNotifyLocationListReq(version, csLocationList, csLocationList.Length,
                out outputJsonPtr, ref outputJsonLen));

            Tizen.Log.Info(LogTag, "outputJsonLen is: " + outputJsonLen.ToString());
            // The JSON text is copied into a managed string before the buffer is released below,
            // because the pointer cannot be read after that.
            outputJsonStr = Marshal.PtrToStringAnsi(outputJsonPtr);

            // This line logs the pointer value, not the JSON text.
            Tizen.Log.Info(LogTag, "outputJson: " + outputJsonPtr.ToString());

            // The managed copy made above stays valid after the native buffer is released.
            Interop.libSTFMCore.freeAllocatedData(outputJsonPtr);

            Logger.EndTag(LogTag);

            return returnCode;
        }

        /// <summary>
        /// Generates the json for create room res.
        /// </summary>
        /// <param name="version">The version config</param>
        /// <param name="mobileDeviceId">The mobile device id config</param>
        /// <param name="locationId">The locazioin id config</param>
        /// <param name="error">The error config</param>
        /// <param name="msg">The msg config</param>
        /// <param name="newRoomId">The new room id config</param>
        /// <param name="outputJsonStr">The output jason str config</param>
        /// <since_tizen> 6 </since_tizen>
        public ErrorCode.MAP_BUILDER_RET GenerateJsonForCreateRoomRes(int version, string mobileDeviceId,
            string locationId, string error, string msg, string newRoomId, ref string outputJsonStr)
        {
            Logger.StartTag(LogTag);

            IntPtr outputJsonPtr = new IntPtr();
            int outputJsonLen = 0;

            // Every argument goes to the core as given, and the response JSON comes back in a
            // native buffer that is copied and then released.
            ErrorCode.MAP_BUILDER_RET returnCode = ErrorCode.GetErrorCodeForMapBuilder(
                Interop.libSTFMCore.generateJsonForCreateRoomRes(version, mobileDeviceId, locationId, error, msg, newRoomId,
                out outputJsonPtr, ref outputJsonLen));

            Tizen.Log.Info(LogTag, "outputJsonLen is: " + outputJsonLen.ToString());
            outputJsonStr = Marshal.PtrToStringAnsi(outputJsonPtr);

            Tizen.Log.Info(LogTag, "outputJson: " + outputJsonPtr.ToString());

            Interop.libSTFMCore.freeAllocatedData(outputJsonPtr);

            Logger.EndTag(LogTag);

            return returnCode;
        }

        /// <summary>
        /// Generates the json for rename room res.
        /// </summary>
        /// <param name="version">the version conigg</param>
        /// <param name="mobileDeviceId">the mobile device id config</param>
        /// <param name="locationId">the location id config</param>
        /// <param name="error">the error config</param>
        /// <param name="msg">the msg config</param>
        /// <param name="roomId">the room id config</param>
        /// <param name="newRoomName">the new  room name config</param>
        /// <param name="outputJsonStr"> the output json string config</param>
        /// <since_tizen> 6 </since_tizen>
        public ErrorCode.MAP_BUILDER_RET GenerateJsonForRenameRoomRes(int version, string mobileDeviceId,
            string locationId, string error, string msg, string roomId, string newRoomName, ref string outputJsonStr)
        {
            Logger.StartTag(LogTag);

            IntPtr outputJsonPtr = new IntPtr();
            int outputJsonLen = 0;

            // Same response pattern as the create-room JSON, with the room id and new room name in
            // place of a new room id.
            ErrorCode.MAP_BUILDER_RET returnCode = ErrorCode.GetErrorCodeForMapBuilder(
                Interop.libSTFMCore.generateJsonForRenameRoomRes(version, mobileDeviceId, locationId, error, msg,
                roomId, newRoomName, out outputJsonPtr, ref outputJsonLen));

            Tizen.Log.Info(LogTag, "outputJsonLen is: " + outputJsonLen.ToString());
            outputJsonStr = Marshal.PtrToStringAnsi(outputJsonPtr);

            Tizen.Log.Info(LogTag, "outputJson: " + outputJsonPtr.ToString());

            Interop.libSTFMCore.freeAllocatedData(outputJsonPtr);

            Logger.EndTag(LogTag);
            return returnCode;
        }

        /// <summary>
        /// Generates the json for delete room res.
        /// </summary>
        /// <param name="version">the version config</param>
        /// <param name="mobileDeviceId">the mobile device id config</param>
        /// <param name="locationId">the location id config</param>
        /// <param name="error">the error config</param>
        /// <param name="msg">the msg config</param>
        /// <param name="roomId">the room id config</param>
        /// <param name="outputJsonStr">the output json string config</param>
        /// <since_tizen> 6 </since_tizen>
        public ErrorCode.MAP_BUILDER_RET GenerateJsonForDeleteRoomRes(int version, string mobileDeviceId, string locationId,
            string error, string msg, string roomId, ref string outputJsonStr)
        {
            Logger.StartTag(LogTag);

            IntPtr outputJsonPtr = new IntPtr();
            int outputJsonLen = 0;

            // Same response pattern, with only the deleted room's id beyond the common version,
            // device, location, error and msg fields.
            ErrorCode.MAP_BUILDER_RET returnCode = ErrorCode.GetErrorCodeForMapBuilder(
                Interop.libSTFMCore.generateJsonForDeleteRoomRes(version, mobileDeviceId, locationId, error, msg, roomId,
                out outputJsonPtr, ref outputJsonLen));

            Tizen.Log.Info(LogTag, "outputJsonLen is: " + outputJsonLen.ToString());
            outputJsonStr = Marshal.PtrToStringAnsi(outputJsonPtr);

            Tizen.Log.Info(LogTag, "outputJson: " + outputJsonPtr.ToString());

            Interop.libSTFMCore.freeAllocatedData(outputJsonPtr);

            Logger.EndTag(LogTag);
            return returnCode;
        }

        /// <summary>
        /// Generates the json for load map res.
        /// </summary>
        /// <param name="version">the version config</param>
        /// <param name="mobileDeviceId">the mobile device id config</param>
        /// <param name="locationId">the location id config</param>
        /// <param name="locationName">the location name config</param>
        /// <param name="error">the error config</param>
        /// <param name="msg">the msg config</param>
        /// <param name="roomList">the room List config</param>
        /// <param name="deviceList">the device liast config</param>
        /// <param name="outputJsonStr">the output json list string</param>
        /// <since_tizen> 6 </since_tizen>
        public ErrorCode.MAP_BUILDER_RET GenerateJsonForLoadMapRes(int version, string mobileDeviceId, string locationId,
            string locationName, string error, string msg, List<RoomData> roomList, List<DeviceData> deviceList,
             ref string outputJsonStr)
        {
            // Both lists are required because their counts size the interop arrays; empty lists
            // are accepted.
            if (deviceList == null || roomList == null)
            {
                Tizen.Log.Error(LogTag, Logger.LogColor.Red + "device list or room list is null" + Logger.LogColor.Reset);
                return ErrorCode.MAP_BUILDER_RET.MAP_BUILDER_ERR_DATA_IS_INVALID;
            }

            Tizen.Log.Info(LogTag, string.Format("GenerateJsonForLoadMapRes Start, deviceList size: [{0}], roomList size: [{1}]",
                deviceList.Count, roomList.Count));

            // The flattening steps are the same as in RefreshMap: device records, room records,
            // concatenated plane and wall points, and per-room point counts.
            CSDeviceData[] csDeviceList = getCSDeviceListData(deviceList);

            CSRoomData[] csRoomList = new CSRoomData[roomList.Count];

            int planeVerticesTotalSize = getRoomPlaneVerticeListSize(roomList);
            int wallVerticesTotalSize = getRoomWallVerticeListSize(roomList);
            Position2DInt[] planeList = new Position2DInt[planeVerticesTotalSize];
            int[] planeVerticesSize = new int[roomList.Count];
            Position2DInt[] wallList = new Position2DInt[wallVerticesTotalSize];
            int[] wallVerticesSize = new int[roomList.Count];

            getCSRoomListData(roomList, ref csRoomList, ref planeList, ref planeVerticesSize, ref wallList, ref wallVerticesSize);

            Tizen.Log.Info(LogTag, string.Format("Start to generateJsonForLoadMapRes, deviceList size: [{0}], roomList size: [{1}]",
                csDeviceList.Length, csRoomList.Length));

            IntPtr outputJsonPtr = new IntPtr();
            int outputJsonLen = 0;

            // Besides the flattened map, the response carries the version, mobile device id,
            // location id and name, and the error and msg strings, all passed to the core as
            // given.
            ErrorCode.MAP_BUILDER_RET returnCode
                = ErrorCode.GetErrorCodeForMapBuilder(Interop.libSTFMCore.generateJsonForLoadMapRes(version,
                mobileDeviceId, locationId, locationName, error, msg, csDeviceList, csDeviceList.Length,
                csRoomList, csRoomList.Length, planeList, planeVerticesSize, planeVerticesTotalSize, wallList,
                wallVerticesSize, wallVerticesTotalSize, out outputJsonPtr, ref outputJsonLen));

            Tizen.Log.Info(LogTag, "outputJsonLen is: " + outputJsonLen.ToString());
            // The copy is taken before the native buffer is released two statements below.
            outputJsonStr = Marshal.PtrToStringAnsi(outputJsonPtr);

            Tizen.Log.Info(LogTag, "outputJson: " + outputJsonPtr.ToString());

            Interop.libSTFMCore.freeAllocatedData(outputJsonPtr);

            Logger.EndTag(LogTag);
            return returnCode;
        }

        /// <summary>
        /// Generates the json for save map res.
        /// </summary>
        /// <param name="version">the version config</param>
        /// <param name="mobileDeviceId">the mobile device id config</param>
        /// <param name="locationId"> the location id config</param>
        /// <param name="locationName">the location name config</param>
        /// <param name="error">the error config</param>
        /// <param name="msg">the msg config</param>
        /// <param name="roomList">the room list config</param>
        /// <param name="deviceList">the device list config</param>
        /// <param name="outputJsonStr">the output json string config</param>
        /// <since_tizen> 6 </since_tizen>
        public ErrorCode.MAP_BUILDER_RET GenerateJsonForSaveMapRes(int version, string mobileDeviceId, string locationId,
            string locationName, string error,string msg, List<RoomData> roomList,List<DeviceData> deviceList,
             ref string outputJsonStr)
        {
            // The same null rule as the load response applies, since both lists size the arrays
            // built below.
            if (deviceList == null || roomList == null)
            {
                Tizen.Log.Error(LogTag, Logger.LogColor.Red + "device list or room list is null" + Logger.LogColor.Reset);
                return ErrorCode.MAP_BUILDER_RET.MAP_BUILDER_ERR_DATA_IS_INVALID;
            }

            Tizen.Log.Info(LogTag, string.Format("GenerateJsonForSaveMapRes Start, deviceList size: [{0}], roomList size: [{1}]",
                deviceList.Count,roomList.Count));

            CSDeviceData[] csDeviceList = getCSDeviceListData(deviceList);

            CSRoomData[] csRoomList = new CSRoomData[roomList.Count];

            int planeVerticesTotalSize = getRoomPlaneVerticeListSize(roomList);
            int wallVerticesTotalSize = getRoomWallVerticeListSize(roomList);
            Position2DInt[] planeList = new Position2DInt[planeVerticesTotalSize];
            int[] planeVerticesSize = new int[roomList.Count];
            Position2DInt[] wallList = new Position2DInt[wallVerticesTotalSize];
            int[] wallVerticesSize = new int[roomList.Count];

            getCSRoomListData(roomList, ref csRoomList, ref planeList, ref planeVerticesSize, ref wallList, ref wallVerticesSize);

            Tizen.Log.Info(LogTag, string.Format("Start to GenerateJsonForSaveMapRes, deviceList size: [{0}], roomList size: [{1}]",
                csDeviceList.Length, csRoomList.Length));

            IntPtr outputJsonPtr = new IntPtr();
            int outputJsonLen = 0;

            // Takes the same arguments in the same order as the load map response, differing only
            // in the native generator called.
            ErrorCode.MAP_BUILDER_RET returnCode
                = ErrorCode.GetErrorCodeForMapBuilder(Interop.libSTFMCore.generateJsonForSaveMapRes(version,
                mobileDeviceId, locationId, locationName, error, msg, csDeviceList, csDeviceList.Length,
                csRoomList, csRoomList.Length, planeList, planeVerticesSize, planeVerticesTotalSize, wallList,
                wallVerticesSize, wallVerticesTotalSize, out outputJsonPtr, ref outputJsonLen));

            Tizen.Log.Info(LogTag, "outputJsonLen is: " + outputJsonLen.ToString());
            outputJsonStr = Marshal.PtrToStringAnsi(outputJsonPtr);

            Tizen.Log.Info(LogTag, "outputJson: " + outputJsonPtr.ToString());

            Interop.libSTFMCore.freeAllocatedData(outputJsonPtr);

            Logger.EndTag(LogTag);
            return returnCode;
        }

        /// <summary>
        /// Generates the json for map data res.
        /// </summary>
        /// <param name="deviceList"> the device list config</param>
        /// <param name="roomList">the room list config</param>
        /// <param name="outputJsonStr"> the output json string config</param>
        /// <since_tizen> 6 </since_tizen>
        public ErrorCode.MAP_BUILDER_RET GenerateJsonForMapDataRes(List<DeviceData> deviceList,
            List<RoomData> roomList, ref string outputJsonStr)
        {
            // Both lists are required because their counts size the interop arrays.
            if (deviceList == null || roomList == null)
            {
                Tizen.Log.Error(LogTag, Logger.LogColor.Red + "device list or room list is null" + Logger.LogColor.Reset);
                return ErrorCode.MAP_BUILDER_RET.MAP_BUILDER_ERR_DATA_IS_INVALID;
            }

            Tizen.Log.Info(LogTag, string.Format("GenerateJsonForMapDataRes Start, deviceList size: [{0}], roomList size: [{1}]",
                deviceList.Count, roomList.Count));

            CSDeviceData[] csDeviceList = getCSDeviceListData(deviceList);

            CSRoomData[] csRoomList = new CSRoomData[roomList.Count];

            int planeVerticesTotalSize = getRoomPlaneVerticeListSize(roomList);
            int wallVerticesTotalSize = getRoomWallVerticeListSize(roomList);
            Position2DInt[] planeList = new Position2DInt[planeVerticesTotalSize];
            int[] planeVerticesSize = new int[roomList.Count];
            Position2DInt[] wallList = new Position2DInt[wallVerticesTotalSize];
            int[] wallVerticesSize = new int[roomList.Count];

            getCSRoomListData(roomList, ref csRoomList, ref planeList, ref planeVerticesSize, ref wallList, ref wallVerticesSize);

            Tizen.Log.Info(LogTag, string.Format("Start to generateJsonForMapDataRes, deviceList size: [{0}], roomList size: [{1}]",
                csDeviceList.Length, csRoomList.Length));

            IntPtr outputJsonPtr = new IntPtr();
            int outputJsonLen = 0;

            // Unlike the load and save responses, no version, ids or error fields are passed, only
            // the map arrays and their sizes.
            ErrorCode.MAP_BUILDER_RET returnCode = ErrorCode.GetErrorCodeForMapBuilder(Interop.libSTFMCore.generateJsonForMapDataRes(csDeviceList,
                csDeviceList.Length, csRoomList, csRoomList.Length, planeList, planeVerticesSize, planeVerticesTotalSize, wallList,
                wallVerticesSize, wallVerticesTotalSize, out outputJsonPtr, ref outputJsonLen));

            Tizen.Log.Info(LogTag, "outputJsonLen is: " + outputJsonLen.ToString());
            outputJsonStr = Marshal.PtrToStringAnsi(outputJsonPtr);

            Tizen.Log.Info(LogTag, "outputJson: " + outputJsonPtr.ToString());

            Interop.libSTFMCore.freeAllocatedData(outputJsonPtr);

            Logger.EndTag(LogTag);
            return returnCode;
        }

        /// <summary>
        /// Transfer from IntPtr to a list of DeviceData
        /// </summary>
        /// <param name="outputDeviceDataArray">the device data config</param>
        /// <param name="outputDeviceDataArraySize">the device array data config</param>
        /// <since_tizen> 6 </since_tizen>
        private List<DeviceData> getDeviceListData(IntPtr outputDeviceDataArray, int outputDeviceDataArraySize)
        {
            Tizen.Log.Info(LogTag, "getDeviceListData Start, outputDeviceDataArraySize: " +
                outputDeviceDataArraySize);

            // An empty list, never null, is returned when the count is zero or negative, and the
            // pointer is not read in that case.
            List<DeviceData> deviceList = new List<DeviceData>();
            if (outputDeviceDataArraySize <= 0)
            {
                return deviceList;
            }

            // Decoded records are kept in this array only while the loop builds the DeviceData
            // objects.
            CSDeviceData[] csDeviceList = new CSDeviceData[outputDeviceDataArraySize];
            for (int i = 0; i < outputDeviceDataArraySize; i++)
            {
                // Element i of the native array starts SizeOf(CSDeviceData) * i bytes past the
                // base. For example, if a record were 64 bytes, index 2 would start at base + 128.
                IntPtr cloned = new IntPtr(outputDeviceDataArray.ToInt64() + Marshal.SizeOf(typeof(CSDeviceData)) * i);
                csDeviceList[i] = (CSDeviceData)Marshal.PtrToStructure(cloned, typeof(CSDeviceData));

                DeviceData deviceData = new DeviceData();
                deviceData.deviceId = csDeviceList[i].deviceId;
                deviceData.deviceName = csDeviceList[i].deviceName;
                deviceData.roomId = csDeviceList[i].roomId;
                // Native flags use 1 for true; any other value, not only 0, reads as false.
                deviceData.visible = csDeviceList[i].visible == 1 ? true : false;
                deviceData.placed = csDeviceList[i].placed == 1 ? true : false;
                deviceData.type = csDeviceList[i].type;
                deviceData.alterIcon = csDeviceList[i].alterIcon;
                deviceData.attribute = csDeviceList[i].attribute;

                // Position and size arrive as separate x, y and z fields and are regrouped into
                // Position3DInt values.
                deviceData.position = new Position3DInt(csDeviceList[i].positionX,
                    csDeviceList[i].positionY, csDeviceList[i].positionZ);
                deviceData.size = new Position3DInt(csDeviceList[i].sizeX, csDeviceList[i].sizeY, csDeviceList[i].sizeZ);
                deviceData.locationId = csDeviceList[i].locationId;

                Tizen.Log.Info(LogTag, deviceData.ToString());

                deviceList.Add(deviceData);
            }

            Logger.EndTag(LogTag);

            return deviceList;
        }

        /// <summary>
        /// Transfer from IntPtr to a list of RoomData
        /// </summary>
        /// <param name="outputRoomDataArray">the output room data config</param>
        /// <param name="outputRoomDataArraySize">the output room array size config</param>
        /// <param name="outputPlaneVertices">the output plane vertices config</param>
        /// <param name="outputPlaneVerticesSize">the output plane vertices size config</param>
        /// <param name="outputPlaneVerticesTotalSize">the output plane vertices total size config</param>
        /// <param name="outputWallVertices">the output wall vertices config</param>
        /// <param name="outputWallVerticesSize">the output wall vertices size config</param>
        /// <param name="outputWallVerticesTotalSize">the output wall vertices total size config</param>
        /// <since_tizen> 6 </since_tizen>
        private List<RoomData> getRoomListData(IntPtr outputRoomDataArray, int outputRoomDataArraySize,
            IntPtr outputPlaneVertices, IntPtr outputPlaneVerticesSize, int outputPlaneVerticesTotalSize,
            IntPtr outputWallVertices, IntPtr outputWallVerticesSize, int outputWallVerticesTotalSize)
        {
            Tizen.Log.Info(LogTag, "getRoomListData Start, outputRoomDataArraySize: " + outputRoomDataArraySize +
                ", outputPlaneVerticesTotalSize: " + outputPlaneVerticesTotalSize +
                ", outputWallVerticesTotalSize: " + outputWallVerticesTotalSize);

            List<RoomData> roomList = new List<RoomData>();
            // With no rooms, the vertex and count pointers are never read, so empty or unset
            // buffers are harmless.
            if (outputRoomDataArraySize <= 0)
            {
                return roomList;
            }

            int[] outPlanePvSize = new int[outputRoomDataArraySize];
            // The plane and wall count buffers hold one int per room, so they are copied by room
            // count, not by vertex total.
            Marshal.Copy(outputPlaneVerticesSize, outPlanePvSize, 0, outputRoomDataArraySize);

            int[] outWallPvSize = new int[outputRoomDataArraySize];
            Marshal.Copy(outputWallVerticesSize, outWallPvSize, 0, outputRoomDataArraySize);

            // Running offsets into the flat vertex buffers advance across rooms and are never
            // reset, so room i's points start where room i-1's ended. Example: plane counts [4, 3]
            // place room 0 at indices 0-3 and room 1 at 4-6.
            var planeOffset = 0;
            var wallOffset = 0;

            // Scratch arrays are sized by the totals and indexed by the running offsets, so the
            // per-room counts are expected to add up to those totals.
            Position2DInt[] csPlaneVertices = new Position2DInt[outputPlaneVerticesTotalSize];
            Position2DInt[] csWallVertices = new Position2DInt[outputWallVerticesTotalSize];
            CSRoomData[] csRoomData = new CSRoomData[outputRoomDataArraySize];

            for (int i = 0; i < outputRoomDataArraySize; i++)
            {
                Tizen.Log.Info(LogTag, string.Format("pvSizePlane[{0}] = {1}, pvSizeWall[{2}] = {3}",
                    i, outPlanePvSize[i], i, outWallPvSize[i]));

                // Room records are located the same way as device records: base address plus
                // SizeOf(CSRoomData) times the index.
                IntPtr cloned = new IntPtr(outputRoomDataArray.ToInt64() + Marshal.SizeOf(typeof(CSRoomData)) * i);
                csRoomData[i] = (CSRoomData)Marshal.PtrToStructure(cloned, typeof(CSRoomData));

                RoomData roomData = new RoomData();
                roomData.roomId = csRoomData[i].roomId;
                roomData.roomName = csRoomData[i].roomName;
                roomData.border = csRoomData[i].border == 1 ? true : false;
                roomData.visible = csRoomData[i].visible == 1 ? true : false;

                List<Position2DInt> planeVerticesList = new List<Position2DInt>();

                // Reads this room's plane points from the current planeOffset onward, one
                // Position2DInt per count.
                for (int j = 0; j < outPlanePvSize[i]; j++)
                {
                    cloned = new IntPtr(outputPlaneVertices.ToInt64() + Marshal.SizeOf(typeof(Position2DInt)) * planeOffset);
                    csPlaneVertices[planeOffset] = (Position2DInt)Marshal.PtrToStructure(cloned, typeof(Position2DInt));
                    Position2DInt point = new Position2DInt();
                    point.x = csPlaneVertices[planeOffset].x;
                    point.y = csPlaneVertices[planeOffset].y;
                    planeVerticesList.Add(point);

                    planeOffset++;
                }

                roomData.planeVertices = planeVerticesList;
                roomData.planeTexture = csRoomData[i].planeTexture;
                roomData.planeRGB = csRoomData[i].planeRGB;
                roomData.planeAlpha = csRoomData[i].planeAlpha;

                List<List<Position2DInt>> wallVerticesList = new List<List<Position2DInt>>();

                // Wall counts are point counts, two per segment, so the loop runs count / 2 times
                // and each pass reads two consecutive points into one segment list. Example: a
                // count of 6 gives three two-point segments and moves wallOffset forward by 6.
                for (int j = 0; j < outWallPvSize[i] / 2; j++)
                {
                    List<Position2DInt> crossVerticesList = new List<Position2DInt>();
                    for (int k = 0; k < 2; k++)
                    {
                        cloned = new IntPtr(outputWallVertices.ToInt64() + Marshal.SizeOf(typeof(Position2DInt)) * wallOffset);
                        csWallVertices[wallOffset] = (Position2DInt)Marshal.PtrToStructure(cloned, typeof(Position2DInt));
                        Position2DInt point = new Position2DInt();
                        point.x = csWallVertices[wallOffset].x;
                        point.y = csWallVertices[wallOffset].y;

                        crossVerticesList.Add(point);

                        wallOffset++;
                    }
                    wallVerticesList.Add(crossVerticesList);
                }

                // The remaining wall, location, centroid and label fields are plain copies from
                // the native record.
                roomData.wallVertices = wallVerticesList;
                roomData.wallHeight = csRoomData[i].wallHeight;
                roomData.wallThickness = csRoomData[i].wallThickness;
                roomData.wallTexture = csRoomData[i].wallTexture;
                roomData.wallRGB = csRoomData[i].wallRGB;
                roomData.wallAlpha = csRoomData[i].wallAlpha;
                roomData.locationId = csRoomData[i].locationId;
                roomData.centroidX = csRoomData[i].centroidX;
                roomData.centroidY = csRoomData[i].centroidY;
                roomData.labelSize = csRoomData[i].labelSize;

                Tizen.Log.Info(LogTag, roomData.ToString());

                roomList.Add(roomData);
            }

            Logger.EndTag(LogTag);

            return roomList;
        }

        /// <summary>
        /// Transfer from a list of LocationData to structure LOCATION_DATA_S[]
        /// </summary>
        /// <param name="locationList">the location list ocnfig</param>
        /// <since_tizen> 6 </since_tizen>
        private CSLocationData[] getCSLocationListData(List<LocationData> locationList)
        {
            Logger.StartTag(LogTag);

            // The output has one slot per location, in list order; a null list is already rejected
            // by the caller.
            CSLocationData[] csLocationList = new CSLocationData[locationList.Count];

            for (int i = 0; i < locationList.Count; i++)
            {
                Tizen.Log.Info(LogTag, string.Format("locationdata[{0}] is: ", i) + locationList[i].ToString());

                CSLocationData csLocationData = new CSLocationData();

                csLocationData.locationId = locationList[i].locationId;
                csLocationData.locationName = locationList[i].locationName;
                csLocationList[i] = csLocationData;
            }

            Logger.EndTag(LogTag);

            return csLocationList;
        }

        /// <summary>
        ///  Transfer from a list of DeviceData to structure CSDeviceData[] to call Native code.
        /// </summary>
        /// <param name="deviceList"> the device list config</param>
        /// <since_tizen> 6 </since_tizen>
        private CSDeviceData[] getCSDeviceListData(List<DeviceData> deviceList)
        {
            Logger.StartTag(LogTag);

            // The output has one slot per device, in list order, and is sized before any record is
            // built.
            CSDeviceData[] csDeviceList = new CSDeviceData[deviceList.Count];

            for (int i = 0; i < deviceList.Count; i++)
            {
                Tizen.Log.Info(LogTag, string.Format("devicedata[{0}] is: ", i) + deviceList[i].ToString());

                CSDeviceData csDeviceData = new CSDeviceData();
                // id is the position in the passed list, not a value taken from DeviceData.
                csDeviceData.id = i;
                // Bools become 1 or 0, the encoding getDeviceListData reads back as true only for
                // 1.
                csDeviceData.visible = deviceList[i].visible ? 1 : 0;
                csDeviceData.placed = deviceList[i].placed ? 1 : 0;
                csDeviceData.positionX = deviceList[i].position.x;
                csDeviceData.positionY = deviceList[i].position.y;
                csDeviceData.positionZ = deviceList[i].position.z;
                csDeviceData.sizeX = deviceList[i].size.x;
                csDeviceData.sizeY = deviceList[i].size.y;
                csDeviceData.sizeZ = deviceList[i].size.z;

                csDeviceData.deviceId = deviceList[i].deviceId;
                csDeviceData.deviceName = deviceList[i].deviceName;
                csDeviceData.roomId = deviceList[i].roomId;
                csDeviceData.type = deviceList[i].type;
                csDeviceData.alterIcon = deviceList[i].alterIcon;
                csDeviceData.attribute = deviceList[i].attribute;
                csDeviceData.locationId = deviceList[i].locationId;

                csDeviceList[i] = csDeviceData;
            }

            Logger.EndTag(LogTag);

            return csDeviceList;
        }

        /// <summary>
        /// Gets the size of the room plane verice list.
        /// </summary>
        /// <param name="roomList">the roomlist config</param>
        /// <since_tizen> 6 </since_tizen>
        private int getRoomPlaneVerticeListSize(List<RoomData> roomList)
        {
            // Rooms with a null planeVertices count as zero, matching the per-room count written
            // by getCSRoomListData, so the flat array size equals the sum of those counts.
            int totalSize = 0;
            for (int i = 0; i < roomList.Count; i++)
            {
                if (roomList[i].planeVertices != null)
                {
                    totalSize += roomList[i].planeVertices.Count;
                }
            }

            return totalSize;
        }

        /// <summary>
        ///  Gets the size of the room wall verice list.
        /// </summary>
        /// <param name="roomList">the room list config</param>
        /// <since_tizen> 6 </since_tizen>
        private int getRoomWallVerticeListSize(List<RoomData> roomList)
        {
            int totalSize = 0;
            for (int i = 0; i < roomList.Count; i++)
            {
                if (roomList[i].wallVertices != null)
                {
                    // Each wall segment counts as two points, matching the two-points-per-segment
                    // layout written by getCSRoomListData. Example: 3 segments add 6.
                    totalSize += roomList[i].wallVertices.Count * 2;
                }
            }

            return totalSize;
        }

        /// <summary>
        ///  Transfer from a list of RoomData to structure STRUCT_ROOM_DATA_S[] to call Native code.
        /// </summary>
        /// <param name="roomList">the room list config</param>
        /// <param name="csRoomList">the csroom data config</param>
        /// <param name="planeList">the Position2DInt list config</param>
        /// <param name="planeVerticesSize">the plane vertices size config</param>
        /// <param name="wallList">the wallList config</param>
        /// <param name="wallVerticesSize">the wall vertices size cofing</param>
        /// <since_tizen> 6 </since_tizen>
        private void getCSRoomListData(List<RoomData> roomList, ref CSRoomData[] csRoomList, ref Position2DInt[] planeList,
            ref int[] planeVerticesSize, ref Position2DInt[] wallList, ref int[] wallVerticesSize)
        {
            Logger.StartTag(LogTag);

            // The first pass builds each room record and the per-room counts; the later passes
            // copy vertices and rely on these counts.
            for (int i = 0; i < roomList.Count; i++)
            {
                Tizen.Log.Info(LogTag, string.Format("roomdata[{0}] is: ", i) + roomList[i].ToString());

                CSRoomData csRoomData = new CSRoomData();
                // As with devices, id is the room's index in the passed list.
                csRoomData.id = i;
                csRoomData.border = roomList[i].border ? 1 : 0;
                csRoomData.visible = roomList[i].visible ? 1 : 0;
                csRoomData.wallHeight = roomList[i].wallHeight;
                csRoomData.wallThickness = roomList[i].wallThickness;
                csRoomData.planeAlpha = roomList[i].planeAlpha;
                csRoomData.wallAlpha = roomList[i].wallAlpha;
                csRoomData.centroidX = roomList[i].centroidX;
                csRoomData.centroidY = roomList[i].centroidY;
                csRoomData.labelSize = roomList[i].labelSize;

                csRoomData.roomId = roomList[i].roomId;
                csRoomData.roomName = roomList[i].roomName;
                csRoomData.planeTexture = roomList[i].planeTexture;
                csRoomData.planeRGB = roomList[i].planeRGB;
                csRoomData.wallTexture = roomList[i].wallTexture;
                csRoomData.wallRGB = roomList[i].wallRGB;
                csRoomData.locationId = roomList[i].locationId;

                // The counts use the same null rules as the size helpers, so the offsets below
                // stay within the arrays those helpers sized.
                planeVerticesSize[i] = roomList[i].planeVertices != null ? roomList[i].planeVertices.Count : 0;
                // Stored as points, two per segment, so it matches the layout getRoomListData
                // reads back.
                wallVerticesSize[i] = roomList[i].wallVertices != null ? roomList[i].wallVertices.Count * 2 : 0;
                csRoomList[i] = csRoomData;
            }

            // Plane points for all rooms are written one after another, and planeOffset ends at
            // the total from getRoomPlaneVerticeListSize.
            int planeOffset = 0;
            for (int i = 0; i < roomList.Count; i++)
            {
                Tizen.Log.Info(LogTag, string.Format("planeVerticesSize[{0}] = {1}", i, planeVerticesSize[i]));
                for (int j = 0; j < planeVerticesSize[i]; j++)
                {
                    Position2DInt point = new Position2DInt();
                    point.x = roomList[i].planeVertices[j].x;
                    point.y = roomList[i].planeVertices[j].y;
                    planeList[planeOffset] = point;
                    planeOffset++;
                }
            }

            // This check runs before walls are copied. Any room with a segment that does not hold
            // exactly two points gets a wall count of zero, so the copy loop skips that room
            // instead of indexing a missing point.
            for (int i = 0; i < roomList.Count; i++)
            {
                for (int j = 0; j < wallVerticesSize[i] / 2; j++)
                {
                    if (roomList[i].wallVertices[j].Count != 2)
                    {
                        // Setting the count to zero also ends this inner loop, because its bound
                        // is recomputed from wallVerticesSize[i] on each pass.
                        wallVerticesSize[i] = 0;
                        Tizen.Log.Warn(LogTag, Logger.LogColor.Red + "Wall Vertices is invalid" + Logger.LogColor.Reset);
                    }
                }
            }

            // wallOffset runs across all rooms like planeOffset, so each room's segments follow
            // the previous room's in wallList.
            int wallOffset = 0;
            for (int i = 0; i < roomList.Count; i++)
            {
                Tizen.Log.Info(LogTag, string.Format("wallVerticesSize[{0}] = {1}", i, wallVerticesSize[i]));
                for (int j = 0; j < wallVerticesSize[i] / 2; j++)
                {
                    // Each segment contributes exactly two consecutive points, which the check
                    // above guarantees exist.
                    for (int k = 0; k < 2; k++)
                    {
                        Position2DInt point = new Position2DInt();
                        point.x = roomList[i].wallVertices[j][k].x;
                        point.y = roomList[i].wallVertices[j][k].y;
                        wallList[wallOffset] = point;
                        wallOffset++;
                    }
                }
            }

            Logger.EndTag(LogTag);
        }

        /// <summary>
        /// Releases allocated resources for MapDataBuilder
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public void Dispose()
        {
            Logger.StartTag(LogTag);
            // Releases the native core through the guarded overload, then suppresses finalization,
            // the standard pairing with Dispose(true).
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing)
        {
            // Repeat calls return here, so Dispose never invokes MapFinalize twice.
            if (isDisposed)
                return;
            // isDisposing is not consulted, so the native finalize runs on the first call
            // whichever way this overload is reached.
            MapFinalize();

            // Set after MapFinalize returns, so an exception from MapFinalize would leave the flag
            // false.
            isDisposed = true;
        }
    }
}
