/*
 * Keeps locations keyed by id. It applies added, removed and updated sets from a comparison, and
 * reports them both to the state machine and through C# events. Applying additions or removals
 * also sends a LocationAddedEvent or LocationRemovedEvent to Fsm.Instance. The Invoke methods
 * separately raise Added, Removed and Updated with the same values or ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// Data Holder for Location Informations
    /// </summary>
    internal class LocationData : DataBase<ILocation>
    {
        public event EventHandler<LocationAddedArgs> Added;
        public event EventHandler<LocationUpdatedArgs> Updated;
        public event EventHandler<LocationRemovedArgs> Removed;

        protected override void ApplyAdded(in Dictionary<string, ILocation> addedDict)
        {
            foreach (var item in addedDict)
            {
                string id = item.Key;
                ILocation location = item.Value;
                Data[id] = location;
                Logger.Info("Location added. id: " + id + ", name: " + location.Name);
            }

            // The state machine event is sent after Data has been updated, and it is sent even
            // when the dictionary is empty, with an empty list.
            var added = new AddedArgs<ILocation>();
            added.AddedList = addedDict?.Select(item => item.Value).ToList();
            var locationAdded = new LocationAddedEvent();
            locationAdded.AddedArgs = added;
            Fsm.Instance.ProcessEvent(locationAdded);
        }

        protected override void ApplyRemoved(in Dictionary<string, ILocation> removedDict)
        {
            foreach (var item in removedDict)
            {
                string id = item.Key;
                string name = item.Value.Name;
                Data.Remove(id);
                Logger.Info("Location removed. id: " + id + ", name: " + name);
            }

            var removed = new RemovedArgs();
            // Only ids are forwarded for removals, since the entries have already been taken out
            // of Data.
            removed.RemovedList = removedDict?.Select(item => item.Key).ToList();
            var locationRemoved = new LocationRemovedEvent();
            locationRemoved.RemovedArgs = removed;
            Fsm.Instance.ProcessEvent(locationRemoved);
        }

        protected override void ApplyUpdated(in Dictionary<string, ILocation> updatedDict)
        {
            foreach (var item in updatedDict)
            {
                // Values that are not Location instances are skipped and logged, so they never
                // replace the stored entry.
                Location location = item.Value as Location;
                if(location == null)
                {
                    Logger.Error("location is null. continue");
                    continue;
                }

                string id = item.Key;
                Data[id] = location;
                Logger.Info($"Location updated. id: {location}");
            }
        }

        protected override void InvokeAdded(in Dictionary<string, ILocation> addedDict)
        {
            LocationAddedArgs eventArgs = new LocationAddedArgs(addedDict?.Values.ToList());
            Added?.Invoke(this, eventArgs);
        }

        protected override void InvokeRemoved(in Dictionary<string, ILocation> removedDict)
        {
            LocationRemovedArgs eventArgs = new LocationRemovedArgs(removedDict?.Keys.ToList());
            Removed?.Invoke(this, eventArgs);
        }

        protected override void InvokeUpdated(in Dictionary<string, ILocation> updatedDict)
        {
            LocationUpdatedArgs eventArgs = new LocationUpdatedArgs(updatedDict?.Values.ToList());
            Updated?.Invoke(this, eventArgs);
        }

        public override void PrintAll()
        {
            foreach (var kv in Data)
            {
                Logger.Info($"[Location] {kv}");
            }
        }
    }
}
