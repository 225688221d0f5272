/*
 * Declares the map builder contract for per-location floor-map geometry: syncing a full map,
 * creating a default one, adding, moving and removing devices and rooms, and querying positions,
 * centroids and initialization. Removals and device additions return device geometry lists, room
 * additions return one RoomGeometry, and IDisposable lets implementers release what they hold.
 */
using System;
using System.Collections.Generic;
using ZenlaLix.AppCoreData;
using ZenlaLix.MapData;
namespace RendaVan.STMapModel.MapBuilder
{
    internal interface IMapBuilder : IDisposable
    {
        void SyncupMap(string locationId, List<RoomGeometry> rooms, List<DeviceGeometry> devices);
        Tuple<List<RoomGeometry>, List<DeviceGeometry>> CreateDefaultMap(string locationId);
        List<DeviceGeometry> AddNewDevice(Device device);
        List<DeviceGeometry> AddNewDevice(DeviceGeometry device);
        List<DeviceGeometry> RemoveDevice(string deviceId, string locationId, string roomId);
        List<DeviceGeometry> MoveDevice(DeviceGeometry device, string previousLocationId, string previousRoomId);
        RoomGeometry AddRoom(Room room);
        RoomGeometry AddRoom(RoomGeometry room);
        List<DeviceGeometry> RemoveRoom(string roomId, string targetRoomId);
        /// <summary>
        /// Through this interface the default isLandscape is true, whatever default an
        /// implementation declares.
        /// </summary>
        int[] NoRoomPosition(string locationId, bool isLandscape = true);
        void SetRoomCentroid(ref RoomGeometry room);
        void ClearMap(string locationId);
        bool IsInitialized(string locationId);
    }
}
