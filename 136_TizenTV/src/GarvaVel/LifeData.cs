/*
 * Keeps lifes keyed by installed app id and reports changes through the Added, Updated, Removed
 * and DataReady events. A bulk update records the location it is made for, and the comparison then
 * limits its added, removed and updated sets to a single location. With new data at location A,
 * lifes stored for location B are not counted as removed. The first result for a location marks
 * that location's lives as cached and raises DataReady. A single property-list change is handled
 * separately and reported as an update of one life.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// Life Data Holder
    /// </summary>
    internal class LifeData : DataBase<ILife>
    {
        public event EventHandler<LifeAddedArgs> Added;
        public event EventHandler<LifeUpdatedArgs> Updated;
        public event EventHandler<LifeRemovedArgs> Removed;
        public event EventHandler<DataReadyArgs> DataReady;

        /// <summary>
        /// Set by the bulk Update before the base update runs, and read by Compare only when the
        /// new data is empty.
        /// </summary>
        private string updateLocationId = string.Empty;

        public override void Update(in Dictionary<string, ILife> newData, string locationId)
        {
            // Compare narrows to this location when the new data is empty.
            updateLocationId = locationId;
            base.Update(in newData, locationId);
        }

        protected override CompareResult<ILife> Compare(in Dictionary<string, ILife> newData)
        {
            // The location is taken from the first new entry, so entries with a different
            // LocationId are dropped from every set. For example, new data {x@A, y@B} gives
            // location A, and y is not added.
            CompareResult<ILife> compareResult = base.Compare(in newData);
            string locationId = string.Empty;
            // With no new entries the location id is the one the update was made for.
            if(newData.Count > 0)
            {
                locationId = newData.First().Value.LocationId;
                compareResult.LocationId = locationId;
            }
            else
            {
                // With no new entries, there is no life to take a location from. Without the
                // stored id, every life of the location could not be found as removed.
                locationId = updateLocationId;
                compareResult.LocationId = locationId;
            }
            
            var added = GetLocationFilteredDict(in compareResult.AddedDict, locationId);
            compareResult.AddedDict = added;
            Logger.Info($"location filtered Added lifes, Count : {added?.Count}, locId: {locationId}");

            var removed = GetLocationFilteredDict(in compareResult.RemovedDict, locationId);
            compareResult.RemovedDict = removed;
            Logger.Info($"location filtered Removed lifes, Count : {removed?.Count}, locId: {locationId}");

            var updated = GetLocationFilteredDict(in compareResult.UpdatedDict, locationId);
            compareResult.UpdatedDict = updated;
            Logger.Info($"location filtered Updated lifes, Count : {updated?.Count}, locId: {locationId}");

            return compareResult;
        }

        /// <summary>
        /// The indexer assignment overwrites an existing key instead of throwing, as Dictionary.Add
        /// would.
        /// </summary>
        protected override void ApplyAdded(in Dictionary<string, ILife> addedDict)
        {
            foreach (var item in addedDict)
            {
                string id = item.Key;
                ILife life = item.Value;
                Data[id] = life;
                Logger.Info($"Life added. id: {id}, {life}");
            }
        }

        protected override void ApplyRemoved(in Dictionary<string, ILife> removedDict)
        {
            foreach (var item in removedDict)
            {
                string id = item.Key;
                ILife life = item.Value;
                // Dictionary.Remove returns false for a missing id and does not throw, so removing
                // a life that is already absent does nothing.
                Data.Remove(id);
                Logger.Info($"Life removed. id: {id}, name: {life}");
            }
        }

        protected override void ApplyUpdated(in Dictionary<string, ILife> updatedDict)
        {
            foreach (var item in updatedDict)
            {
                string id = item.Key;
                ILife life = item.Value;
                Data[id] = life;
                Logger.Info($"Life updated. id: {id}, name: {life}");
            }
        }

        protected override void InvokeAdded(in Dictionary<string, ILife> addedDict)
        {
            // Added and Updated carry the life objects, while Removed carries only the ids. A null
            // dictionary yields a null list.
            LifeAddedArgs eventArgs = new LifeAddedArgs(addedDict?.Values.ToList());
            Added?.Invoke(this, eventArgs);
        }

        protected override void InvokeUpdated(in Dictionary<string, ILife> updatedDict)
        {
            LifeUpdatedArgs eventArgs = new LifeUpdatedArgs(updatedDict?.Values.ToList());
            Updated?.Invoke(this, eventArgs);
        }

        protected override void InvokeRemoved(in Dictionary<string, ILife> removedDict)
        {
            LifeRemovedArgs eventArgs = new LifeRemovedArgs(removedDict?.Keys.ToList());
            Removed?.Invoke(this, eventArgs);
        }

        public override void Update(string serviceName, PropertyList propertyList)
        {
            string propertyListName = propertyList.GetName();
            string json = string.Empty;


            if (!propertyList.ReadProperty(LifeKey.InstalledServiceAppInfoJson, ref json))
            {
                Logger.Info($"read failed for life json. do nothing");
                return;
            }

            // The installed app id comes from inside the JSON property, not from the list name,
            // and becomes the key of the single reported life.
            JObject jlife = JObject.Parse(json);
            string installedAppId = jlife[LifeKey.InstalledAppId].ToString();

            Logger.Info($"serviceName:{serviceName}, propertyListName:{propertyListName}, installedAppId:{installedAppId} to be updated");
            PropertyListHandler handler = PropertyListHandlerFactory.Create(serviceName, propertyListName);
            Func<PropertyList, PropertyHandlerResult> handlerFunc = handler.Handler();
            PropertyHandlerResult propertyHandlerResult = handlerFunc(propertyList);
            if (propertyHandlerResult.InvokeType == InvokeType.NoInvoke)
            {
                Logger.Info("Nothing Changed - ");
                return;
            }

            Dictionary<string, ILife> updatedDict = new Dictionary<string, ILife>();
            // After the handler has applied the change, the life is fetched again. It is wrapped
            // in a one-entry dictionary so that it goes through the same InvokeUpdated path as
            // bulk updates.
            updatedDict[installedAppId] = Fsm.Instance.GetItem<ILife>(installedAppId);
            Logger.Info($"Try to Invoke Updated for [{installedAppId}]");
            InvokeUpdated(in updatedDict);
        }

        /// <summary>
        /// Only the first result seen for a location sets IsLifeCached and raises DataReady, and
        /// returns true. Later results for that location return false.
        /// </summary>
        protected override bool HookedInvoking(in CompareResult<ILife> result)
        {
            string locationId = result.LocationId;
            Location loc = Fsm.Instance.GetItem<ILocation>(locationId) as Location;
            if (!loc.IsLifeCached)
            {
                loc.IsLifeCached = true;
                Logger.Info($"Life Cached for location: {locationId}");
                LifeReadyArgs e = new LifeReadyArgs(DataType.Life, locationId);
                DataReady?.Invoke(this, e);
                return true;
            }

            return false;
        }

        public override void PrintAll()
        {
            foreach (var id in Data.Keys)
            {
                ILife life = Data[id];
                Logger.Info($"[Life] InstalledAppId:{life.InstalledAppId}, EndpointAppId:{life.EndpointAppId}, " +
                    $"Type:{life.Type}, PluginUri:{life.PluginUri}, Name:{life.Name}, LocationId:{life.LocationId}, pluginId:{life.PluginId}, " +
                    $"renderingData{life.RenderingData}");
            }
        }

        /// <summary>
        /// A null input returns null through the null-conditional. Otherwise a new dictionary holds
        /// only the entries whose LocationId matches exactly.
        /// </summary>
        private Dictionary<string, ILife> GetLocationFilteredDict(in Dictionary<string, ILife> dict, string locationId)
        {
            return dict?.Where(item => item.Value.LocationId == locationId).
                        ToDictionary(item => item.Key, item => item.Value);
        }
    }
}
