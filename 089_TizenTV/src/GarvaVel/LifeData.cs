/*
 * Keeps the cached life entries, each tied to a location, and reports changes through the Added,
 * Updated, Removed and DataReady events. A bulk Update records the target location and hands off
 * to the base class. Compare then narrows the base diff so that only entries of that one location
 * are added, removed or updated. The Apply methods write those sets into Data, and the Invoke
 * methods raise the matching events. HookedInvoking raises DataReady the first time a location's
 * lives are cached, while the property-list Update skips the diff and raises Updated for one life
 * after a handler processes the change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.GarvaVel
{
    internal class LifeData : DataBase<ILife>
    {
        public event EventHandler<LifeAddedArgs> Added;
        public event EventHandler<LifeUpdatedArgs> Updated;
        public event EventHandler<LifeRemovedArgs> Removed;
        public event EventHandler<DataReadyArgs> DataReady;

        /// <summary>
        /// Location id of the bulk update in progress; Compare falls back to it only when the new
        /// data has no entries, and it keeps its last value between calls.
        /// </summary>
        private string updateLocationId = string.Empty;

        public override void Update(in Dictionary<string, ILife> newData, string locationId)
        {
            // Compare narrows to this location when the new data is empty.
            updateLocationId = locationId;
            // Set before delegating so that any Compare run during the base update reads this
            // call's id instead of a previous one.
            base.Update(in newData, locationId);
        }

        protected override CompareResult<ILife> Compare(in Dictionary<string, ILife> newData)
        {
            CompareResult<ILife> result = base.Compare(in newData);

            string locationId = string.Empty;

            // if newData have 1 or more items, all item must have the same locationId
            // if didnt, base.compare would throw exception
            if (newData.Count > 0)
            {
                locationId = newData.First().Value.LocationId;
                result.LocationId = locationId;
            }
            else
            {
                // With no new entries the location id is the one the update was made for.
                locationId = updateLocationId;
                result.LocationId = locationId;
            }

            // filter add, remove, update LocationDict
            Dictionary<string, ILife> addedDict = GetLocationFilteredDict(in result.AddedDict, locationId);
            result.AddedDict = addedDict;
            // The null-conditional Count leaves the count blank in the log when a base set was
            // null, since the filter passes null through unchanged.
            Logger.Info($"location filtered Added lifes, Count : {addedDict?.Count}, locId: {locationId}");

            Dictionary<string, ILife> removedDict = GetLocationFilteredDict(in result.RemovedDict, locationId);
            result.RemovedDict = removedDict;
            Logger.Info($"location filtered Removed lifes, Count : {removedDict?.Count}, locId: {locationId}");

            Dictionary<string, ILife> updatedDict = GetLocationFilteredDict(in result.UpdatedDict, locationId);
            result.UpdatedDict = updatedDict;
            Logger.Info($"location filtered Updated lifes, Count : {updatedDict?.Count}, locId: {locationId}");
            // Every entry whose LocationId differs from the chosen id has been dropped from all
            // three sets. Example: Data holds life a in L1 and life b in L2, and newData holds
            // only a changed a for L1; if the base diff lists b as removed, the filter drops it
            // and b stays cached.
            return result;
        }

        protected override void ApplyAdded(in Dictionary<string, ILife> addedDict)
        {
            foreach (KeyValuePair<string, ILife> item in addedDict)
            {
                string id = item.Key;
                ILife life = item.Value;
                // Indexer assignment inserts or overwrites, so an id already present is replaced
                // rather than rejected.
                Data[id] = life;
                Logger.Info($"Life added. id: {id}, {life}");
            }
        }

        protected override void ApplyRemoved(in Dictionary<string, ILife> removedDict)
        {
            foreach (KeyValuePair<string, ILife> item in removedDict)
            {
                string id = item.Key;
                ILife life = item.Value;
                // Removal is keyed by id only; the value is read just for the log line.
                Data.Remove(id);
                Logger.Info($"Life removed. id: {id}, name: {life}");
            }
        }

        protected override void ApplyUpdated(in Dictionary<string, ILife> updatedDict)
        {
            foreach (KeyValuePair<string, ILife> item in updatedDict)
            {
                string id = item.Key;
                ILife life = item.Value;
                Data[id] = life;
                Logger.Info($"Life updated. id: {id}, name: {life}");
            }
        }

        protected override void InvokeAdded(in Dictionary<string, ILife> addedDict)
        {
            var argument = new LifeAddedArgs(addedDict?.Values?.ToList());
            Added?.Invoke(this, argument);
        }

        protected override void InvokeUpdated(in Dictionary<string, ILife> updatedDict)
        {
            var argument = new LifeUpdatedArgs(updatedDict?.Values?.ToList());
            Updated?.Invoke(this, argument);
        }

        protected override void InvokeRemoved(in Dictionary<string, ILife> removedDict)
        {
            // Removed listeners get only the ids of removed lives, while Added and Updated carry
            // the life objects; a null set gives a null list.
            var argument = new LifeRemovedArgs(removedDict?.Keys?.ToList());
            Removed?.Invoke(this, argument);
        }

        /// <summary>
        /// Handles one property-list change for a single life instead of a full diff: the life id
        /// comes from the installed-app JSON, a handler chosen by service and property-list name
        /// processes the list, and Updated is raised unless the handler reports Skip.
        /// </summary>
        public override void Update(string serviceName, PropertyList propertyList)
        {
            string propertyListName = propertyList.GetName();

            string installedServiceAppInfoJson = string.Empty;
            if (false == propertyList.ReadProperty(LifeKey.InstalledServiceAppInfoJson,
                    ref installedServiceAppInfoJson))
            {
                Logger.Info($"read failed for life json. do nothing");
                // An unreadable JSON property ends the call before any handler runs or any event
                // is raised.
                return;
            }
            var lifeJson = JObject.Parse(installedServiceAppInfoJson);
            string lifeId = lifeJson[LifeKey.InstalledAppId].ToString();

            Logger.Info("serviceName:" + serviceName +
                ", propertyListName:" + propertyListName + ", installedAppId:" + lifeId + " to be updated");

            IPropertyListHandler handler = PropertyListHandlerFactory.Create(
                serviceName, propertyListName);

            PropertyHandlerResult propertyHandlerResult = handler.Handler().Invoke(propertyList);

            if (propertyHandlerResult.InvokeType == InvokeType.Skip)
            {
                Logger.Info("Nothing Changed - ");
                return;
            }

            Dictionary<string, ILife> updatedDict = new Dictionary<string, ILife>();
            // Data is not written here; the event carries whatever item Fsm returns for that id.
            updatedDict[lifeId] = Fsm.Instance.GetItem<ILife>(lifeId);
            Logger.Info("Try to Invoke Updated for [" + lifeId + "]");
            InvokeUpdated(in updatedDict); //to be printed in handler log
        }

        /// <summary>
        /// Returns true only when the location's lives are not yet cached, after marking them
        /// cached and raising DataReady with that location id; later calls for the same location
        /// return false. Example: the first bulk update for L1 raises DataReady(Life, L1) and
        /// returns true, and the next update for L1 returns false.
        /// </summary>
        protected override bool HookedInvoking(in CompareResult<ILife> result)
        {
            string locationId = result.LocationId;
            var location = Fsm.Instance.GetItem<ILocation>(locationId) as Location;

            // Add도 없고, Remove도 없고, Update 도 없고, Location만 있는 결과인 경우
            // 즉, 첫 Load이고 Location만 추가된 상태.
            if (!location.IsLifeCached)
            {
                // 이벤트를 띄우고.
                // 이 조건에 타서 들어오는게 2번째 이상 들어오는 케이스는 없다고 가정.
                location.IsLifeCached = true;
                Logger.Info("Life Cached for location: " + locationId);
                LifeReadyArgs argument = new LifeReadyArgs(DataType.Life, locationId);
                DataReady?.Invoke(this, argument);

                // add될 item들이 실제 없더라도 apply를 한사이클 돌아줘야함.
                // 캐싱이 되었는지 여부가 apply에서 체크되기 때문이다.
                return true;
            }

            return false;
        }

        public override void PrintAll()
        {
            foreach (KeyValuePair<string, ILife> item in Data)
            {
                ILife life = item.Value;
                Logger.Info(
                    $"[Life] InstalledAppId:{life.InstalledAppId}, EndpointAppId:{life.EndpointAppId}, Type:{life.Type}, PluginUri:{life.PluginUri}, Name:{life.Name}, " +
                    $"LocationId:{life.LocationId}, pluginId:{life.PluginId}, renderingData{life.RenderingData}");
            }
        }

        /// <summary>
        /// Returns a new dictionary holding only entries whose LocationId equals locationId
        /// exactly, or null when dict is null.
        /// </summary>
        private Dictionary<string, ILife> GetLocationFilteredDict(in Dictionary<string, ILife> dict, string locationId)
        {
            if (dict == null)
                return null;

            return dict.Where(item => item.Value.LocationId == locationId)
                                        .ToDictionary(item => item.Key, item => item.Value);
        }
    }
}
