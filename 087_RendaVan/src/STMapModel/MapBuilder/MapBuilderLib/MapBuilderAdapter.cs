using System;
using System.Collections.Generic;
using ZenlaLix.Common;
using RendaVan.STMapModel.MapBuilder.Common;
using ZenlaLix.MapData;
using ZenlaLix.AppCoreData;
using static RendaVan.STMapModel.MapBuilder.MapBuilderLib.ErrorCode;

namespace RendaVan.STMapModel.MapBuilder.MapBuilderLib
{
    internal class MapBuilderAdapter : IDisposable, IMapBuilder
    {
        private readonly string logPrefix = "[MAP MODEL]";
        /// <summary>
        /// Every adapter shares the one instance returned by MapDataBuilder.GetInstance, so map
        /// state set by one adapter is visible through any other, and disposing this adapter
        /// disposes that shared builder.
        /// </summary>
        private MapDataBuilder mapBulder = MapDataBuilder.GetInstance();
        private string id;

        /// <summary>
        /// Initialize Map layout for requested Location.
        /// </summary>
        /// <param name="locationId"> Requested Location Id to create Map layout</param>
        /// <param name="rooms"> Room list for requested Location</param>
        /// <param name="devices"> Device list for requested Location</param>
        public void SyncupMap(string locationId, List<Room> rooms, List<Device> devices)
        {
            // The location id is stored before the refresh runs, so it is kept even when
            // RefreshMap returns a failure code. The result is only logged and never thrown or
            // returned, so the caller cannot tell success from failure.
            id = locationId;
            List<RoomData> roomdataList = rooms.ConvertAll(MapDSConverter.ToRoomData);
            List<DeviceData> deviceDataList = devices.ConvertAll(MapDSConverter.ToDeviceData);
            MAP_BUILDER_RET retCode = mapBulder.RefreshMap(deviceDataList, roomdataList, locationId);
            Logger.Info($"{logPrefix} RefreshMap({deviceDataList.Count}, {roomdataList.Count}): {retCode}");
        }

        /// <summary>
        /// Initialize Map layout for requested Location.
        /// </summary>
        /// <param name="locationId"> Requested Location Id to create Map layout</param>
        /// <param name="rooms"> Room geometry list for requested Location</param>
        /// <param name="devices"> Device geometry list for requested Location</param>
        public void SyncupMap(string locationId, List<RoomGeometry> rooms, List<DeviceGeometry> devices)
        {
            // This works like the Room and Device overload, but it takes geometry objects, so
            // positions the caller already holds are converted and passed on instead of being
            // rebuilt from plain room and device records.
            id = locationId;
            List<RoomData> roomdataList = rooms.ConvertAll(MapDSConverter.ToRoomData);
            List<DeviceData> deviceDataList = devices.ConvertAll(MapDSConverter.ToDeviceData);
            MAP_BUILDER_RET retCode = mapBulder.RefreshMap(deviceDataList, roomdataList, locationId);
            Logger.Info($"{logPrefix} RefreshMap({deviceDataList.Count}, {roomdataList.Count}): {retCode}");
        }

        /// <summary>
        /// Check whether the map layout is initialized for current location or not.
        /// </summary>
        /// <returns> True if the map builder is initialized otherwise return false</returns>
        public bool IsInitialized(string locationId)
        {
            return mapBulder.IsInitialized(locationId);
        }

        /// <summary>
        /// Create the default map layout.
        /// </summary>
        /// <param name="locationId"> Requested Location Id to create Map layout</param>
        /// <returns> Tuple of <roomList, deviceList></returns>
        public Tuple<List<RoomGeometry>, List<DeviceGeometry>> CreateDefaultMap(string locationId)
        {
            // The builder fills these empty lists through ref. If it fails they stay empty, and
            // the caller gets a tuple of two empty lists rather than an error.
            List<DeviceData> devices = new List<DeviceData>();
            List<RoomData> rooms = new List<RoomData>();
            MAP_BUILDER_RET ret = mapBulder.CreateDefaultMap(locationId, ref devices, ref rooms);
            Logger.Info($"{logPrefix} CreateDefaultMap({devices.Count}, {rooms.Count}): {ret}");

            // The tuple order is rooms then devices. This is the reverse of the order of the ref
            // arguments passed to the builder above.
            return Tuple.Create(rooms.ConvertAll(MapDSConverter.ToRoomGeometry), devices.ConvertAll(MapDSConverter.ToDeviceGeometry));
        }

        /// <summary>
        /// Add a new device to map layout, place it to nearest available object's location. If no suitable geometry available, location become {-1, -1, 0}
        /// </summary>
        /// <param name="device"> New Device to add</param>
        /// <returns> DeviceGeometry list: Added plus devices needs to update positioning</returns>
        public List<DeviceGeometry> AddNewDevice(Device device)
        {
            return AddNewDevice(MapDSConverter.ToDeviceGeometry(device));
        }


        /// <summary>
        /// Add a new device to map layout, place it to nearest available object's location. If no suitable geometry available, location become {-1, -1, 0}
        /// </summary>
        /// <param name="device"> New Device to add</param>
        /// <returns> DeviceGeometry list: Added plus devices needs to update positioning</returns>
        public List<DeviceGeometry> AddNewDevice(DeviceGeometry device)
        {
            Logger.Info(logPrefix + " AddNewDevice(" + device.DeviceId + ": " + device.Name + ", L:" + device.LocationId + ", R: " + device.RoomId);
            List<DeviceData> devices = new List<DeviceData>();
            DeviceData newDevice = MapDSConverter.ToDeviceData(device);
            Logger.Debug(logPrefix + " AddNewDevice(DevieData: " + newDevice.deviceId + ": " + newDevice.deviceName + ", L:" + newDevice.locationId + ", R:" + newDevice.roomId);
            // The returned list holds the new device plus any existing devices whose positions
            // changed. The caller must apply all of them, not only the new one.
            MAP_BUILDER_RET ret = mapBulder.AddNewDevice(newDevice, ref devices);
            Logger.Info(string.Format("{0} mapBulder.AddNewDevice count: {1}: result: {2}", logPrefix, devices.Count, ret));
            // Each placed device is logged with its x and y at Debug level, so large device lists
            // add one log line per entry.
            devices.ForEach(x => Logger.Debug(string.Format("{0} {1}, ({2}, {3}), placed:{4}, L:{5}", logPrefix, x.deviceName, x.position.x, x.position.y, x.placed, x.locationId)));
            return devices.ConvertAll(MapDSConverter.ToDeviceGeometry);
        }

        /// <summary>
        /// Move device from one location to another
        /// </summary>
        /// <param name="device"> Device geometry with its new location and room</param>
        /// <param name="previousLocationId"> SmartThings location Id the device is moved from</param>
        /// <param name="previousRoomId"> SmartThings room Id the device is moved from</param>
        /// <returns> DeviceGeometry list: Added plus devices needs to update positioning</returns>
        public List<DeviceGeometry> MoveDevice(DeviceGeometry device, string previousLocationId, string previousRoomId)
        {
            DeviceData deviceData = MapDSConverter.ToDeviceData(device);
            // Position is indexed up to [2], so the geometry must carry at least three position
            // values or this log line throws before the move happens.
            Logger.Info($"{logPrefix} {device.Name} From ({device.Position[0]}, {device.Position[1]}, {device.Position[2]}) from {previousRoomId}@{previousLocationId} to {deviceData.roomId}@{deviceData.locationId}");

            List<DeviceData> devices = new List<DeviceData>();
            // Only the device data carries the new room and location. The previous ids passed to
            // this method are logged but never sent to the builder.
            MAP_BUILDER_RET ret = mapBulder.UpdateDeviceForMove(deviceData, ref devices);

            Logger.Info($"{logPrefix} MoveDevice: {deviceData.deviceId}, {devices.Count}: {ret}");

            return devices.ConvertAll(MapDSConverter.ToDeviceGeometry);
        }

        /// <summary>
        /// Remove a device to map layout
        /// </summary>
        /// <param name="deviceId"> SmartThings internal device Id</param>
        /// <param name="locationId"> SmartThings location Id</param>
        /// <param name="roomId"> SmartThings room Id</param>
        /// <returns> DeviceGeometry list: Added plus devices needs to update positioning</returns>
        public List<DeviceGeometry> RemoveDevice(string deviceId, string locationId, string roomId)
        {
            List<DeviceData> devices = new List<DeviceData>();

            // The builder is called with the device id alone. The location and room arguments are
            // not used by this method.
            MAP_BUILDER_RET ret = mapBulder.RemoveDevice(deviceId, ref devices);
            Logger.Info($"{logPrefix} RemoveDevice({deviceId}, {devices.Count}): {ret}");

            return devices.ConvertAll(MapDSConverter.ToDeviceGeometry);
        }

        /// <summary>
        /// Add a new room to map layout, place it to nearest available object's location. If no suitable geometry available, location become {0, 0}
        /// </summary>
        /// <param name="room"> New Room to add</param>
        /// <returns> RoomGeometry: Added Room geometry</returns>
        public RoomGeometry AddRoom(Room room)
        {
            RoomData newRoom = MapDSConverter.ToRoomData(room);
            // The builder writes the computed centroid back into newRoom through ref, and the
            // returned geometry is built from that updated copy rather than from the input.
            MAP_BUILDER_RET ret = mapBulder.AddNewRoom(ref newRoom);
            Logger.Info($"{logPrefix} AddNewRoom({newRoom.roomName}) Centroid: ({newRoom.centroidX}, {newRoom.centroidY}): {ret}");

            return MapDSConverter.ToRoomGeometry(newRoom);
        }

        /// <summary>
        /// Add a new room to map layout, place it to nearest available object's location. If no suitable geometry available, location become {0, 0}
        /// </summary>
        /// <param name="room"> New Room to add</param>
        /// <returns> RoomGeometry: Added Room geometry</returns>
        public RoomGeometry AddRoom(RoomGeometry room)
        {
            RoomData newRoom = MapDSConverter.ToRoomData(room);
            MAP_BUILDER_RET ret = mapBulder.AddNewRoom(ref newRoom);
            Logger.Info($"{logPrefix} AddNewRoom({newRoom.roomName}) Centroid: ({newRoom.centroidX}, {newRoom.centroidY}): {ret}");

            return MapDSConverter.ToRoomGeometry(newRoom);
        }

        /// <summary>
        /// Remove a room to map layout
        /// </summary>
        /// <param name="roomId"> SmartThings internal Room Id</param>
        /// <param name="targetRoomId"> Targeted Room Id, where the devices in removing Room needs to move later on. Do not set this valuable in unintended way.</param>
        /// <returns> DeviceGeometry list: Affected devices (Placed in new room or not placed yet)</returns>
        public List<DeviceGeometry> RemoveRoom(string roomId, string targetRoomId)
        {
            List<DeviceData> devices = new List<DeviceData>();
            // Devices of the removed room are reassigned to targetRoomId. The returned list holds
            // every affected device, including any that could not be placed.
            MAP_BUILDER_RET ret = mapBulder.RemoveRoom(roomId, targetRoomId, ref devices);
            Logger.Info($"{logPrefix} RemoveRoom({roomId}, {targetRoomId}) Affected Devices: {devices.Count}: {ret}");

            return devices.ConvertAll(MapDSConverter.ToDeviceGeometry);
        }

        /// <summary>
        /// Clear a map for the requested Location.
        /// </summary>
        /// <param name="locationId"> The location Id where to remove the layout</param>
        public void ClearMap(string locationId)
        {
            // Logger.Start is called only here, so a clear operation gets an extra start marker in
            // the logs.
            Logger.Start();
            MAP_BUILDER_RET ret = mapBulder.ClearMap(locationId);
            Logger.Info($"{logPrefix} ClearMap(): {ret}");
        }

        /// <summary>
        /// Find clear slot from the map layout.
        /// </summary>
        /// <param name="locationId"> Requested Location Id to find clear slot</param>
        /// <returns> Array of {x, y, 0} of clear slot</returns>
        public int[] NoRoomPosition(string locationId, bool isLandscape=true)
        {
            // If the builder fails, x and y stay at zero and the caller receives {0, 0, 0}, which
            // cannot be told apart from a real slot at the origin.
            int x = 0;
            int y = 0;
            MAP_BUILDER_RET ret = mapBulder.GetUnassignedPosition(ref x, ref y, locationId, isLandscape);
            Logger.Info($"{logPrefix} GetUnassignedPosition:{x}, {y}, isLandscape:{isLandscape}: {ret}");
            // The third element is always 0, which keeps the result in the same {x, y, z} shape
            // that device positions use.
            return new int[] { x, y, 0 };
        }

        /// <summary>
        /// Guess the centroid of room.
        /// </summary>
        /// <param name="room"> Requested Room Geometry object</param>
        public void SetRoomCentroid(ref RoomGeometry room)
        {
            // These start at zero, so a failed lookup still writes a centroid of (0, 0) and a
            // label size of 0 onto the room.
            int x = 0;
            int y = 0;
            int labelSize = 0;
            MAP_BUILDER_RET ret = mapBulder.GetRoomCentroid(room.LocationId, room.RoomId, ref x, ref y, ref labelSize);

            Logger.Info($"{logPrefix} GetRoomCentroid: x: {x}, y: {y}, labelSize: {labelSize} for room:{room.LocationId}@locationL{room.RoomId}: {ret}");
            // The room is passed by ref, but only its RoomPlane is changed. If RoomPlane is null,
            // the values from the builder are logged and then discarded.
            if (room.RoomPlane != null)
            {
                room.RoomPlane.Centroid = new int[] { x, y };
                room.RoomPlane.LabelSize = labelSize;
            }
            else
            {
                Logger.Error($"{logPrefix} room.RoomPlane is null!!");
            }
        }


        #region IDisposable Support
        bool disposedValue = false;

        public bool IsDisposed { get { return disposedValue; } }
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // The builder is released only on an explicit Dispose call. Once it has been
                    // released, every other method here still calls it, because none of them
                    // checks IsDisposed.
                    mapBulder.Dispose();
                }

                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            // Dispose(true) has already released the builder, so finalization is suppressed.
            // Calling Dispose again does nothing because disposedValue is set.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
