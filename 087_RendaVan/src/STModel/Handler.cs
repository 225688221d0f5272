/*
 * Base class for handlers that read the STClient location tree and remember the last selected
 * location. The location id is persisted in AppConfig, and the Location object is cached in
 * memory. Subclasses implement Bind, EmitData and Close. STClient must be set before any lookup
 * helper runs, because each helper walks STClient.Location.GetLocations() afresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using RendaVan.Config;
using RendaVan.Database;

using Tizen.TV.GarvaVel;

namespace RendaVan.STModel
{
    internal abstract class Handler
    {
        /// <summary>
        /// A null value is logged and ignored. Any other value is written to the current config and
        /// saved at once.
        /// </summary>
        private string LastSelectedLocationId
        {
            get
            {
                string result = AppConfig.Instance.Data.GetCurrentConfig().LastSelectedLocationId;
                Logger.Info("Last selected location Id : " + result);
                return result;
            }
            set
            {
                if (value == null)
                {
                    Logger.Error("location id can't be null.");
                }
                else
                {
                    Logger.Info("Last selected location Id : " + GetStringForDebugging(AppConfig.Instance.Data.GetCurrentConfig().LastSelectedLocationId) + " --> " + GetStringForDebugging(value));
                    AppConfig.Instance.Data.GetCurrentConfig().LastSelectedLocationId = value;
                    AppConfig.Instance.Save();
                }
            }
        }

        protected readonly DatabaseHandler databaseHandler;
        /// <summary>
        /// Starts as an empty Location, so the first read of LastSelectedLocation falls into the
        /// reload branch.
        /// </summary>
        private Location lastSelectedLocation = new Location();

        protected Location LastSelectedLocation
        {
            get
            {
                // Lazy reload: when the cache is null or has no id, the Location is fetched from
                // the database by the persisted id and flagged with
                // IsLastLocationPreviousLaunching.
                if (lastSelectedLocation == null || lastSelectedLocation.LocationId.IsNullOrEmpty())
                {
                    lastSelectedLocation = databaseHandler.GetLocation(LastSelectedLocationId);
                    lastSelectedLocation.IsLastLocationPreviousLaunching = true;
                }
                return lastSelectedLocation;
            }

            // Only replaces the cache; the persisted id changes separately through
            // UpdateLastSelectLocationId.
            set
            {
                Logger.Info("Last selected location : " + GetStringForDebugging(lastSelectedLocation) + " --> " + GetStringForDebugging(value));
                lastSelectedLocation = value;
            }
        }

        public IClient STClient { get; set; }

        protected Handler(DatabaseHandler databaseHandler)
        {
            this.databaseHandler = databaseHandler;
        }

        public abstract void Bind();

        public abstract void EmitData();

        public abstract void Close();

        public virtual void Clear()
        {
            Logger.Start();
            // Nulling the cache makes the next LastSelectedLocation read reload from the database.
            lastSelectedLocation = null;
        }

        protected void UpdateLastSelectLocationId(string locationId)
        {
            LastSelectedLocationId = locationId;
        }

        protected IEnumerable<IDevice> GetAllIDevices()
        {
            return STClient.Location.GetLocations().SelectMany(location => location.GetRooms().SelectMany(room => room.GetDevices()));
        }

        protected IEnumerable<IMode> GetAllIModes()
        {
            return STClient.Location.GetLocations().SelectMany(location => location.GetModes());
        }


        protected ILocation GetSTLocation(string locationId)
        {
            // Returns null when no location id matches.
            return STClient.Location.GetLocations().Where(stLocation => stLocation.Id.Equals(locationId)).FirstOrDefault();
        }
        protected ILocation GetSTLocationByDeviceId(string deviceId)
        {
            // An unknown device gives a null id, which matches no location, so the result is null.
            return GetSTLocation(GetDeviceById(deviceId)?.LocationId);
        }

        protected IDevice GetDeviceById(string deviceId)
        {
            // Returns the first match across all locations and rooms, in enumeration order.
            return GetAllIDevices().FirstOrDefault(device => device.Id.Equals(deviceId));
        }

        /// <summary>
        /// Same search as GetDeviceById, but a device whose Controllable is false is passed over,
        /// so it yields null.
        /// </summary>
        protected IDevice GetControllableDeviceById(string deviceId)
        {
            return STClient.Location.GetLocations().SelectMany(
                location => location.GetRooms().SelectMany(room => room.GetDevices())).FirstOrDefault(
                device => device.Id.Equals(deviceId) && device.Controllable);
        }

        protected string GetGUID()
        {
            return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Both null and empty strings log as "null" in the before and after transition messages.
        /// </summary>
        private string GetStringForDebugging(string str)
        {
            if (str.IsNullOrEmpty())
                return "null";
            else
                return str;
        }

        private string GetStringForDebugging(Location location)
        {
            if (location == null || location.LocationId.IsNullOrEmpty())
                return "null";
            else
                return location.ToString();
        }
    }
}
