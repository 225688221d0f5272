/*
 * Keeps the cached location entries and reports changes through the Added, Updated and Removed
 * events raised by the Invoke methods. Applying added or removed locations also forwards them to
 * the Fsm singleton as a LocationAddedEvent or LocationRemovedEvent. Applying updates only
 * rewrites Data and sends nothing to Fsm.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tizen.TV.GarvaVel
{
    internal class LocationData : DataBase<ILocation>
    {
        public event EventHandler<LocationAddedArgs> Added;
        public event EventHandler<LocationUpdatedArgs> Updated;
        public event EventHandler<LocationRemovedArgs> Removed;

        protected override void ApplyAdded(in Dictionary<string, ILocation> addedDict)
        {
            foreach (KeyValuePair<string, ILocation> item in addedDict)
            {
                string id = item.Key;
                ILocation location = item.Value;
                // Existing ids are overwritten, not rejected.
                Data[id] = location;
                Logger.Info($"Location added. id: " + id + ", name: " + location.Name);
            }

            // The event is built after the loop, so Data already holds every added location when
            // Fsm processes it.
            AddedArgs<ILocation> args = new AddedArgs<ILocation>
            {
                AddedList = addedDict?.Select(item => item.Value).ToList()
            };

            LocationAddedEvent evt = new LocationAddedEvent
            {
                AddedArgs = args
            };

            Fsm.Instance.ProcessEvent(evt);
        }

        protected override void ApplyRemoved(in Dictionary<string, ILocation> removedDict)
        {
            foreach (KeyValuePair<string, ILocation> item in removedDict)
            {
                string id = item.Key;
                string name = item.Value.Name;
                Data.Remove(id);
                Logger.Info("Location removed. id: " + id + ", name: " + name);
            }

            // Removed locations are forwarded to Fsm by id only, after all of them are gone from
            // Data.
            RemovedArgs args = new RemovedArgs
            {
                RemovedList = removedDict?.Select(item => item.Key).ToList()
            };

            LocationRemovedEvent evt = new LocationRemovedEvent
            {
                RemovedArgs = args
            };

            Fsm.Instance.ProcessEvent(evt);
        }

        protected override void ApplyUpdated(in Dictionary<string, ILocation> updatedDict)
        {
            foreach (KeyValuePair<string, ILocation> item in updatedDict)
            {
                // The as-cast yields null for a null value or for any ILocation that is not a
                // Location; such entries are logged and skipped, leaving their old value in Data.
                var location = item.Value as Location;
                if (null == location)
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
            var argument = new LocationAddedArgs(addedDict?.Values?.ToList());
            Added?.Invoke(this, argument);
        }

        protected override void InvokeRemoved(in Dictionary<string, ILocation> removedDict)
        {
            // Listeners receive only the ids of removed locations.
            var argument = new LocationRemovedArgs(removedDict?.Keys?.ToList());
            Removed?.Invoke(this, argument);
        }

        protected override void InvokeUpdated(in Dictionary<string, ILocation> updatedDict)
        {
            var argument = new LocationUpdatedArgs(updatedDict?.Values?.ToList());
            Updated?.Invoke(this, argument);
        }

        public override void PrintAll()
        {
            foreach (KeyValuePair<string, ILocation> item in Data)
            {
                Logger.Info($"[Location] {item}");
            }
        }
    }
}
