using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// A class that implements IRoom.
    /// </summary>
    internal class Room : IRoom
    {
        /// <summary>
        /// Unique Id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Id of the location it belongs to
        /// </summary>
        public string LocationId { get; set; }

        /// <summary>
        /// Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Change the name of a Room.
        /// </summary>
        /// <param name="newRoomName">The New Room Name</param>
        /// <returns>ApiResult.
        /// If success, ApiResult.Result is true. 
        /// Otherwise, ApiResult.Result is false.
        /// </returns>
        public async Task<ApiResult> ChangeNameAsync(string newRoomName)
        {
            // Only the request is sent here; the local Name is not changed, even when the cloud
            // reports success.
            Logger.Info("ChangeNameAsync() called, RoomId: " + this.Id + ", currName: " + this.Name + " -> newName: " + newRoomName);
            ChangeRoomNameParam param = new ChangeRoomNameParam();
            param.LocationId = this.LocationId;
            param.RoomId = this.Id;
            param.RoomName = newRoomName;

            PropertyList resultPropertyList = await Requester.RequestAsync(param);
            Logger.Info("ChangeNameAsync Task done");
            bool result = false;
            // If the reply lacks the result key, result stays false and the call reports failure.
            resultPropertyList.ReadProperty(PropertyKey.ChangeRoomNameResult, ref result);
            // The failure reason is always NoReason, so callers can only tell success from failure
            // by Result.
            return new ApiResult(result, FailedReason.NoReason);
        }

        /// <summary>
        /// Get list of all devices in the Room. 
        /// </summary>
        /// <returns>List of Devices</returns>
        public List<IDevice> GetDevices()
        {
            // Devices are filtered by both location and room id, so a room with the same id in
            // another location is not mixed in.
            return Fsm.Instance.GetItems<IDevice>(LocationId, Id);
        }

        /// <summary>
        /// Get device of the Room.
        /// </summary>
        /// <param name="deviceId">Device Id of device</param>
        /// <returns>IDevice</returns>
        public IDevice GetDevice(string deviceId)
        {
            // Looks up the device by id alone, without checking that it belongs to this room.
            return Fsm.Instance.GetItem<IDevice>(deviceId);
        }

        /// <summary>
        /// ToString method
        /// </summary>
        /// <returns>containing the id, location id and name of a Room.</returns>
        public override string ToString() => $"{{Id:{Id}, LocationId:{LocationId}, Name:{Name}}}";

        /// <summary>
        /// Equals method
        /// </summary>
        /// <param name="obj">An object to compare with this object.</param>
        /// <returns>Indicates whether this instance and a specified object are equal.</returns>
        public override bool Equals(object obj)
        {
            Room room = obj as Room;
            // A null or non-Room argument compares its fields as null, so it equals only a room
            // whose three fields are all null.
            return Id == room?.Id && Name == room?.Name && LocationId == room?.LocationId;
        }
    }
}
