/*
 * Maintains rooms keyed by room id, plus one default room per location, stored under the
 * location's id with an empty Id and the NoRoomAssigned name. The location add and remove
 * callbacks write those default entries straight into Data without raising room events. Compare
 * keeps the base comparison but stops default rooms from being reported as removed. Validate drops
 * added or updated rooms whose location is empty or unknown to Fsm, and the Invoke methods turn
 * the remaining dictionaries into Added, Updated and Removed events.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tizen.TV.GarvaVel
{
    internal class RoomData : DataBase<IRoom>
    {
        public event EventHandler<RoomAddedArgs> Added;
        public event EventHandler<RoomUpdatedArgs> Updated;
        public event EventHandler<RoomRemovedArgs> Removed;
        /// <summary>
        /// An empty roomId passes without lookup, matching default rooms whose Id is empty; any
        /// other id that is not a key in Data throws RoomNotFoundException.
        /// </summary>
        public override void ThrowIfNotExist(string roomId)
        {
            if (roomId == string.Empty)
            {
                return;
            }
            if (false == Data.ContainsKey(roomId))
            {
                throw new RoomNotFoundException("Room Not Found. roomId:" + roomId);
            }
        }

        public void OnLocationAdded(AddedArgs<ILocation> args)
        {
            Logger.Info(string.Format("new locations added. Count: {0}", args.AddedList?.Count));

            AddDefaultRooms(args.AddedList);
        }
        public void OnLocationRemoved(RemovedArgs args)
        {
            Logger.Info(string.Format("locations removed. Count: {0}", args.RemovedList?.Count));

            RemoveDefaultRooms(args.RemovedList);
        }

        protected override CompareResult<IRoom> Compare(in Dictionary<string, IRoom> newData)
        {
            CompareResult<IRoom> result = base.Compare(in newData);

            // If RemovedDict is null the lifted comparison is false, so execution continues and
            // the filter below leaves it null.
            if (result.RemovedDict?.Count <= 0)
            {
                return result;
            }

            //remove default rooms
            var removedDict = result.RemovedDict;
            // Drops entries whose room Id is empty, that is, default rooms; for example {locA:
            // default room, r1: room r1} becomes {r1}.
            result.RemovedDict = removedDict?.Where(item => item.Value.Id != string.Empty).ToDictionary(item => item.Key, item => item.Value);
            Logger.Info(string.Format("Removed rooms Count by filtering: {0}", result.RemovedDict?.Count));
            return result;
        }

        private void AddDefaultRooms(List<ILocation> newLocations)
        {
            foreach (var item in newLocations)
            {
                Room room = new Room();
                room.Id = string.Empty;
                room.LocationId = item.Id;
                room.Name = RoomName.NoRoomAssigned;

                // The indexer overwrites, so adding the same location twice leaves a single
                // default room keyed by that location id.
                Data[item.Id] = room;
                Logger.Info("default Room added for location: " + item.Id);
            }
        }

        private void RemoveDefaultRooms(List<string> locationIds)
        {
            foreach (var item in locationIds)
            {
                // A location id with no entry is ignored by Remove but is still logged.
                Data.Remove(item);
                Logger.Info("default Room removed for location: " + item);
            }
        }

        /// <summary>
        /// Taking the result by ref lets the filtered dictionaries replace the fields in the
        /// caller's result.
        /// </summary>
        protected override void Validate(ref CompareResult<IRoom> result)
        {
            Validate(ref result.AddedDict);
            Validate(ref result.UpdatedDict);
        }

        protected override void InvokeAdded(in Dictionary<string, IRoom> addedDict)
        {
            List<IRoom> added = addedDict?.Values?.ToList();
            var args = new RoomAddedArgs(added);
            Added?.Invoke(this, args);
        }
        protected override void InvokeRemoved(in Dictionary<string, IRoom> removedDict)
        {
            List<string> removed = removedDict?.Keys?.ToList();
            var args = new RoomRemovedArgs(removed);
            Removed?.Invoke(this, args);
        }
        protected override void InvokeUpdated(in Dictionary<string, IRoom> updatedDict)
        {
            List<IRoom> updated = updatedDict?.Values?.ToList();
            var args = new RoomUpdatedArgs(updated);
            Updated?.Invoke(this, args);
        }


        public override void PrintAll()
        {
            foreach (var item in Data)
            {
                Logger.Info(string.Format("[Room] {0}", item));
            }
        }

        private void Validate(ref Dictionary<string, IRoom> dict)
        {
            // Example: of three rooms, one with an empty LocationId and one naming a location Fsm
            // does not contain, only one is kept, logged as preCount:3 -> postCount:1.
            int preCount = dict.Count;

            dict = dict?.Where(item => item.Value.LocationId != string.Empty)?
                    .Where(item =>
                    {
                        if (Fsm.Instance.ContainsId<ILocation>(item.Value.LocationId))
                        {
                            return true;
                        }
                        else
                        {
                            Logger.Info(string.Format("LocationId Not Found in Data. filtered room: {0}", item.Value));
                            return false;
                        }
                    })?.ToDictionary(item => item.Key, item => item.Value);

            int postCount = dict.Count;
            if (preCount != postCount)
            {
                Logger.Info(string.Format("preCount:{0} -> postCount:{1} : Data has been Validated", preCount, postCount));
            }
        }
    }
}
