using System;
using System.Collections.Generic;
using System.Security;
using Tizen.TV.GarvaVel.Instructions;
using System.Linq;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// Class to manage room data
    /// </summary>
    internal class RoomData : DataBase<IRoom>
    {
        /// <summary>
        /// Event when rooms are added.
        /// </summary>
        public event EventHandler<RoomAddedArgs> Added;
        
        /// <summary>
        /// Event when rooms are updated.
        /// </summary>
        public event EventHandler<RoomUpdatedArgs> Updated;
        
        /// <summary>
        /// Event when rooms are removed.
        /// </summary>
        public event EventHandler<RoomRemovedArgs> Removed;

        public override void ThrowIfNotExist(string roomId)
        {
            // An empty room id stands for the default room of a location and is always accepted.
            if (roomId == string.Empty)
            {
                //this is allowed that roomId is empty.
                return;
            }

            bool isId = Data.ContainsKey(roomId);
            if (isId == false)
            {
                throw new RoomNotFoundException("Room Not Found. roomId:" + roomId);
            }
        }

        public void OnLocationAdded(AddedArgs<ILocation> args)
        {
            Logger.Info($"new locations added. Count: {args.AddedList?.Count}");
            // Each new location gets its default room at once, so rooms that reference it can be
            // validated.
            AddDefaultRooms(args.AddedList);
        }

        public void OnLocationRemoved(RemovedArgs args)
        {
            Logger.Info($"locations removed. Count: {args.RemovedList?.Count}");
            // Default rooms are keyed by location id, so removing a location drops its default
            // room by that same key.
            RemoveDefaultRooms(args.RemovedList);
        }

        /// <summary>
        /// compare new data with global data
        /// and keep the default rooms of locations out of the removed rooms.
        /// </summary>
        /// <param name="newData">new rooms by id</param>
        /// <returns>added, updated and removed rooms</returns>
        protected override CompareResult<IRoom> Compare(in Dictionary<string, IRoom> newData)
        {
            // The base comparison also sees the default rooms, which never appear in new data and
            // would be reported as removed.
            CompareResult<IRoom> result = base.Compare(newData);

            // not deleting default room for locations.
            if (result.RemovedDict?.Count <= 0)
            {
                return result;
            }
            // Default rooms have an empty Id and are kept out of the removals, so they stay cached
            // and raise no Removed event.
            var dict = result.RemovedDict?.
                       Where((item) => item.Value.Id != string.Empty). // not default room
                       ToDictionary(item => item.Key, item => item.Value);
            result.RemovedDict = dict;
            Logger.Info($"Removed rooms Count by filtering: {result.RemovedDict?.Count}");

            return result;
        }

        // workaround to support rooms for "locations"
        /// <summary>
        /// create a default room.
        /// </summary>
        /// <param name="newLocations">locations to get a default room</param>
        private void AddDefaultRooms(List<ILocation> newLocations)
        {            
            // A null list throws here; callers pass the location event's added list.
            foreach (var location in newLocations)
            {
                var newRoom = new Room();

                // workaround to support rooms for "locations"
                // Room that belong to the location specified.
                newRoom.Id = string.Empty;
                newRoom.LocationId = location.Id;
                newRoom.Name = RoomName.NoRoomAssigned;

                // The default room is stored under its location id, so a location holds at most
                // one; re-adding a location replaces it.
                Data[location.Id] = newRoom;
                Logger.Info("default Room added for location: " + location.Id);
            }
        }

        /// <summary>
        /// remove default room for locationIds
        /// </summary>
        /// <param name="locationIds">ids of the removed locations</param>
        private void RemoveDefaultRooms(List<string> locationIds)
        {
            foreach (var locationId in locationIds)
            {
                // Remove is a no-op for a location without a default room.
                Data.Remove(locationId);
                Logger.Info("default Room removed for location: " + locationId);
            }
        }

        protected override void Validate(ref CompareResult<IRoom> result)
        {
            // Rooms are filtered by location only when added or updated, never when removed.
            Validate(ref result.AddedDict);
            Validate(ref result.UpdatedDict);

        }

        protected override void InvokeAdded(in Dictionary<string, IRoom> addedDict)
        {
            var args = new RoomAddedArgs(addedDict?.Values.ToList());
            Added?.Invoke(this, args);
        }

        protected override void InvokeRemoved(in Dictionary<string, IRoom> removedDict)
        {
            var args = new RoomRemovedArgs(removedDict?.Keys.ToList());
            Removed?.Invoke(this, args);
        }

        protected override void InvokeUpdated(in Dictionary<string, IRoom> updatedDict)
        {
            var args = new RoomUpdatedArgs(updatedDict?.Values.ToList());
            Updated?.Invoke(this, args);
        }

        public override void PrintAll()
        {
            foreach (var pair in Data)
            {
                Logger.Info($"[Room] {pair}");
            }
        }

        private void Validate(ref Dictionary<string, IRoom> dict)
        {
            // Unlike modes, only an exact empty string is dropped here; a null location id reaches
            // the lookup.
            var validated = dict.Where((item) => item.Value.LocationId != string.Empty). /* not empty string */
                                 Where((item) => {
                                     bool ret = Fsm.Instance.ContainsId<ILocation>(item.Value.LocationId);
                                     if (ret == false)
                                     {
                                         Logger.Info($"LocationId Not Found in Data. filtered room: {item.Value}");
                                     } 
                                     return ret;
                                 }). /* found in LocationId */
                                 ToDictionary(item => item.Key, item => item.Value);
            int preCount = dict.Count;
            int postCount = validated.Count;
            if (preCount != postCount)
            {
                Logger.Info($"preCount:{preCount} -> postCount:{postCount} : Data has been Validated");
            }
            // The caller's dictionary is replaced by the filtered copy.
            dict = validated;
        }
    }
}
