/*
 * Launches the partial app for an IR device after checking the ids, finding the IR device and
 * looking up the location and room names from the current rooms.
 */
using System.Collections.Generic;
using System.Linq;
using ZenlaLix.Common;
using ZenlaLix.AppCoreData;
using MimeVex.IRManager;
using RendaVan.STViewModel;

namespace MimeVex.Scene3DMap
{

    internal class MapUtility
    {
        public static void LaunchPartialAppforIRPlugin(string deviceId, string locationId, string roomId)
        {
            // If any of the three ids is null or empty, the method logs and returns without
            // launching.
            if (deviceId.IsNullOrEmpty() || locationId.IsNullOrEmpty() || roomId.IsNullOrEmpty())
            {
                Logger.ErrorTag(Scene3DOption.LogTag, "deviceId/locationId/roomId is null !!");
                return;
            }

            // Because of the as cast, a result that is not an IRDevice also becomes null.
            IRDevice clickedDevice = IRDeviceManager.GetInstance().CompainonDevice(deviceId) as IRDevice;
            if (clickedDevice == null)
            {
                Logger.ErrorTag(Scene3DOption.LogTag, "Clicked IR device is null !!");
                return;
            }

            Logger.InfoTag(Scene3DOption.LogTag, "Launch IR Plugin");
            // First throws InvalidOperationException when no location or room matches, and nothing
            // in this method catches it.
            List<Room> rooms = SmartThingsViewModel.GetInstance(false).GetCurrentRooms().First(kv => kv.Key.LocationId.Equals(locationId)).Value;
            string locationName = rooms.First(room => room.RoomId.Equals(roomId)).LocationName;
            string roomName = rooms.First(room => room.RoomId.Equals(roomId)).Name;
            Logger.InfoTag(Scene3DOption.LogTag, "currentLocation => location id " + locationId + " location name : " + locationName
                + " / currentRoom => room id " + roomId + " room name : " + roomName);

            RendaVan.Common.CommonUtility.LaunchSmartThingsPartialApp(clickedDevice, locationName, roomName);
        }

        
    }
}
