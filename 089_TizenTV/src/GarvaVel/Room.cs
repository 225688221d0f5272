/*
 * Represents one room of a location and forwards its operations: a rename goes to Requester as a
 * ChangeRoomNameParam, while device queries read from the shared Fsm.Instance store.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Tizen.TV.GarvaVel
{
    internal class Room : IRoom
    {
        public string Id { get; set; }

        public string LocationId { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Returns the success flag read from the reply's ChangeRoomNameResult, always paired with
        /// FailedReason.NoReason; Name itself is not changed here, even on success.
        /// </summary>
        public async Task<ApiResult> ChangeNameAsync(string newRoomName)
        {
            Logger.Info("ChangeNameAsync() called, RoomId: " + Id + ", currName: " + Name + " -> newName: " + newRoomName);
            var plist = await Requester.RequestAsync(new ChangeRoomNameParam()
            {
                LocationId = LocationId,
                RoomId = Id,
                RoomName = newRoomName
            });

            Logger.Info("ChangeNameAsync Task done");
            var changeResult = false;
            plist.ReadProperty(PropertyKey.ChangeRoomNameResult, ref changeResult);
            return new ApiResult(changeResult, FailedReason.NoReason);
        }

        public List<IDevice> GetDevices()
        {
            return Fsm.Instance.GetItems<IDevice>(LocationId, Id);
        }

        public IDevice GetDevice(string deviceId)
        {
            // Looks the device up by its id alone; neither LocationId nor this room's Id is passed
            // to the store.
            return Fsm.Instance.GetItem<IDevice>(deviceId);
        }

        public override string ToString()
        {
            return "{Id:" + Id + ", LocationId:" + LocationId + ", Name:" + Name + "}";
        }

        public override bool Equals(object obj)
        {
            var compare = obj as Room;
            return Id == compare?.Id && Name == compare?.Name && LocationId == compare?.LocationId;
        }
    }
}
