/*
 * Keeps an in-memory index of device geometries grouped by location id, plus a per-device cache of
 * extra properties (state, energy, icon, favorite, IR flag) that outlives any one geometry entry.
 * Setters such as SetState, SetIR, SetFavorite, SetIconInfo and UpdateEnergy always write the
 * cache first and then patch the live geometry if one is found, so data that arrives before its
 * device still applies later. When devices are merged in through UpdateDevice or UpdateDevices,
 * the cached values are copied onto the incoming geometry before it is stored. Modified geometries
 * raise ChangedFlag, which ChangedDevices collects and ResetChangedFlag clears. Position changes
 * can optionally be written back through ThingsController.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RendaVan.Common;
using RendaVan.STMapModel.MapBuilder.Common;
using RendaVan.STModel;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using ZenlaLix.Enum.Things;
using ZenlaLix.MapData;

namespace RendaVan.STMapModel
{
    internal class DeviceGeometryMap : IDisposable
    {
        /// <summary>
        /// Set once by Dispose(bool); a second Dispose call does nothing.
        /// </summary>
        private bool disposedValue;
        private readonly DisposeBag disposeBag = new DisposeBag();

        /// <summary>
        /// Prepended to every log line written by this class.
        /// </summary>
        readonly string logPrefix = "[MAP MODEL]";
        /// <summary>
        /// Id of the logged-in screen device, read once at construction; devices with this id are
        /// tagged with the self attribute, all others with st.
        /// </summary>
        string selfDeviceId;

        public bool IsDisposed
        {
            get => disposedValue;
        }

        public DeviceGeometryMap()
        {
            selfDeviceId = VconfTool.GetLoginedScreenDeviceId();
        }

        //Hashtable: <locationId, List<DeviceGeometry>>
        Dictionary<string, List<DeviceGeometry>> deviceGeometryMap = new Dictionary<string, List<DeviceGeometry>>();
        //Hashtable: <DeviceId, ExtraDeviceProperty>
        Dictionary<string, ExtraDeviceProperty> extraDevicePropertyMap = new Dictionary<string, ExtraDeviceProperty>();

        /// <summary>
        /// Stores the energy reading in the device's cache entry even when no geometry exists yet,
        /// so a later AddDevice or UpdateDevice can pick it up through UpdateEnergyFromExtraMap.
        /// </summary>
        public void UpdateEnergy(string locationId, EnergyData data)
        {
            if (data == null)
            {
                Logger.Error($"{logPrefix} EnergyData is null. location : {locationId}");
                return;
            }

            Logger.Error($"{logPrefix} Update Energy : {data}");

            ExtraProperty(data.DeviceId).Energy = data;

            // Only the given location is searched; a device sitting under another location keeps
            // its old energy data until its next merge.
            var existingDevice = DeviceGeometries(locationId)?.Find(deviceGeo => deviceGeo.DeviceId == data.DeviceId);
            if (existingDevice != null)
            {
                existingDevice.SetEnergyData(data);
                existingDevice.ChangedFlag = true;
            }
        }

        /// <summary>
        /// Marks every device of the location as unplaced; a location seen for the first time just
        /// gets an empty list.
        /// </summary>
        public void InvalidatePosition(string locationId)
        {
            DeviceGeometries(locationId)?.ForEach(device =>
            {
                device.MakeUnplaced();
            });
        }

        /// <summary>
        /// Each incoming device with a blank LocationId gets the given location before being
        /// merged, so stored entries carry a location id.
        /// </summary>
        public void UpdateDevices(string locationId, List<DeviceGeometry> devices, bool updateDB)
        {
            var deviceGeos = DeviceGeometries(locationId);
            if (deviceGeos != null)
            {
                foreach (var device in devices)
                {
                    if (device.LocationId.IsNullOrEmpty())
                    {
                        device.LocationId = locationId;
                    }
                    UpdateDevice(deviceGeos, device, updateDB);
                }
            }
        }

        /// <summary>
        /// Writes map info for every device of the location in one batch, with no position-validity
        /// check, unlike the per-device UpdateDB; nothing is sent for an empty location.
        /// </summary>
        public void UpdateDBForAllDevices(string locationId)
        {
            var deviceGeos = DeviceGeometries(locationId);
            if (deviceGeos != null)
            {
                Logger.Info($"{logPrefix} UpdateDBForAllDevices: {deviceGeos.Count}");

                if (deviceGeos.Count > 0)
                {
                    ThingsController.GetInstance().UpdateDeviceMapInfo(deviceGeos.ConvertAll(MapDSConverter.ToIDAndDeviceMapInfo));
                }
                Logger.Debug($"{logPrefix} UpdateDBForAllDevices Exit");
            }
        }

        /// <summary>
        /// Copies only room, position, size, placed and visible flags onto existing entries; ids
        /// not already present in the location are skipped without being added.
        /// </summary>
        public void UpdatePosition(string locationId, List<DeviceGeometry> devices, bool updateDB)
        {
            Logger.Info($"{logPrefix} UpdatePosition of {devices.Count} devices in {locationId}");

            var deviceGeos = DeviceGeometries(locationId);

            if (deviceGeos == null)
            {
                Logger.Error($"{logPrefix} There is no device geos for {locationId}");
                return;
            }

            foreach (var device in devices)
            {
                DeviceGeometry existingDevice = deviceGeos.Find(deviceGeo => deviceGeo.DeviceId == device.DeviceId);
                if (existingDevice != null)
                {
                    existingDevice.RoomId = device.RoomId;
                    existingDevice.Position = device.Position;
                    existingDevice.Size = device.Size;
                    existingDevice.Placed = device.Placed;
                    existingDevice.Visible = device.Visible;
                    existingDevice.ChangedFlag = true;

                    // Even with updateDB set, UpdateDB only writes devices whose position is
                    // non-null and valid.
                    if (updateDB)
                    {
                        UpdateDB(existingDevice);
                    }
                }
            }
        }

        /// <summary>
        /// Location-level devices are those whose RoomId equals the location id itself rather than
        /// a real room; all of them are moved to the same position and marked unplaced.
        /// </summary>
        public void UpdateNoRoomPosition(string locationId, int[] position)
        {
            var noRoomDevices = DeviceGeometries(locationId)?.Where(device => device.RoomId == locationId).ToList();
            noRoomDevices?.ForEach(device =>
            {
                device.Placed = false;
                device.Position = position;
                device.ChangedFlag = true;
            });
        }

        /// <summary>
        /// Returns a new list of the location-level devices (RoomId equal to locationId); the
        /// geometry objects in it are the stored ones, not copies.
        /// </summary>
        public List<DeviceGeometry> NoRoomDevices(string locationId)
        {
            return DeviceGeometries(locationId)?.Where(device => device.RoomId == locationId).ToList();
        }

        /// <summary>
        /// Appends the device directly, without the extra-property pull or ChangedFlag that
        /// AddDevice applies, and without checking for an entry with the same id.
        /// </summary>
        public void AddDeviceInitially(string locationId, DeviceGeometry device)
        {
            Logger.Debug($"{logPrefix} {device.Name}, {device.StateText}, IconUrlInUIMeta: {device.IconUrlInUIMeta}, IsIR: {device.IsIR}");

            device.Attribute =
                (device.DeviceId == selfDeviceId ? DeviceAttribute.self : DeviceAttribute.st)
                    .ToString();

            DeviceGeometries(locationId)?.Add(device);
            // Passes the freshly added device to Assign on its cache entry, creating that entry if
            // needed.
            ExtraProperty(device.DeviceId).Assign(device);
        }

        /// <summary>
        /// Public entry for merging a single device: inserts it if its id is new to the location,
        /// otherwise updates the stored entry in place.
        /// </summary>
        public void UpdateDevice(string locationId, DeviceGeometry device, bool updateDB)
        {
            var deviceGeos = DeviceGeometries(locationId);
            if (deviceGeos != null)
            {
                UpdateDevice(deviceGeos, device, updateDB);
            }
        }

        /// <summary>
        /// The cache entry is removed whenever deleteExtraInfo is true, even if the device was not
        /// found in this location. Passing false keeps cached state so a later re-add restores it.
        /// Returns the removed geometry or null.
        /// </summary>
        public DeviceGeometry RemoveDevice(string locationId, string deviceId, bool deleteExtraInfo = true)
        {
            var deviceGeos = DeviceGeometries(locationId);
            var removedDevice = deviceGeos?.Find(device => device.DeviceId == deviceId);
            if (removedDevice != null)
            {
                Logger.Info($"{logPrefix} Revmove {removedDevice} in location: {locationId}");
                deviceGeos?.Remove(removedDevice);
            }

            if (deleteExtraInfo && extraDevicePropertyMap.ContainsKey(deviceId))
            {
                extraDevicePropertyMap.Remove(deviceId);
            }

            return removedDevice;
        }

        /// <summary>
        /// Searches only the given location; an unknown location is registered with an empty list
        /// and yields null.
        /// </summary>
        public DeviceGeometry Find(string locationId, string deviceId)
        {
            return DeviceGeometries(locationId)?.Find(device => device.DeviceId == deviceId);
        }

        /// <summary>
        /// Searches every location and returns the match from the first list, in dictionary
        /// enumeration order, that contains the id; null if no location holds it.
        /// </summary>
        public DeviceGeometry Find(string deviceId)
        {
            return deviceGeometryMap?.Values?.Where(devices => devices.Exists(device => device.DeviceId == deviceId))
                ?.FirstOrDefault()?.Find(device => device.DeviceId == deviceId);
        }

        public List<DeviceGeometry> Devices(string locationId)
        {
            return DeviceGeometries(locationId);
        }

        /// <summary>
        /// Splits the location's devices into two ordered lists: the first light (device type
        /// oic.d.light) met in each room goes to the first list with every non-light, and any
        /// further light in an already-seen room goes to the second. Example: room A holds lamp L1,
        /// fan F, lamp L2 in that order, giving first = [L1, F] and second = [L2].
        /// </summary>
        public Tuple<List<DeviceGeometry>, List<DeviceGeometry>> AdjustedDevices(string locationId)
        {
            var firstOrder = new List<DeviceGeometry>();
            var secondOrder = new List<DeviceGeometry>();

            var deviceGeos = DeviceGeometries(locationId);
            if (deviceGeos != null)
            {
                List<string> roomIncludedLamp = new List<string>();

                deviceGeos.ForEach(device =>
                {
                    if (device.DeviceType == "oic.d.light")
                    {
                        var exist = roomIncludedLamp.Exists(roomId => roomId == device.RoomId);
                        if (exist)
                        {
                            secondOrder.Add(device);
                        }
                        else
                        {
                            firstOrder.Add(device);
                            roomIncludedLamp.Add(device.RoomId);
                        }
                    }
                    else
                    {
                        firstOrder.Add(device);
                    }
                });
            }

            return new Tuple<List<DeviceGeometry>, List<DeviceGeometry>>(firstOrder, secondOrder);

        }

        /// <summary>
        /// Returns deep copies built with the DeviceGeometry copy constructor, so callers can
        /// change them without touching the stored entries; null or empty location ids return null
        /// without registering a location.
        /// </summary>
        public List<DeviceGeometry> CopiedDevices(string locationId)
        {
            if (locationId.IsNullOrEmpty()) return null;

            DeviceGeometries(locationId);
            return DeviceGeometries(locationId)?.ConvertAll(device => new DeviceGeometry(device));
        }

        /// <summary>
        /// Counts devices whose RoomId equals roomId; passing the location id itself counts the
        /// location-level devices.
        /// </summary>
        public int NumberOfDevices(string locationId, string roomId)
        {
            var deviceGeos = DeviceGeometries(locationId);
            if (deviceGeos != null)
            {
                return deviceGeos.Where(device => device.RoomId == roomId).Count();
            }

            return 0;
        }

        /// <summary>
        /// With inRealRooms false every device with an invalid position is returned; with true,
        /// location-level devices (RoomId equal to locationId) are excluded.
        /// </summary>
        public List<DeviceGeometry> InvalidPositionDevices(string locationId, bool inRealRooms)
        {
            if (!inRealRooms)
            {
                var deviceGeos = DeviceGeometries(locationId);
                if (deviceGeos == null)
                    return null;

                return deviceGeos.Where(device => !device.IsValidPosition()).ToList();
            }
            else
            {
                var deviceGeos = DeviceGeometries(locationId);
                if (deviceGeos == null)
                    return null;

                return deviceGeos.Where(device => !device.IsValidPosition() && device.RoomId != locationId).ToList();
            }
        }

        /// <summary>
        /// Mirror of InvalidPositionDevices: valid positions only, optionally restricted to devices
        /// in real rooms.
        /// </summary>
        public List<DeviceGeometry> ValidPositionDevices(string locationId, bool inRealRooms)
        {
            if (!inRealRooms)
            {
                var deviceGeos = DeviceGeometries(locationId);
                if (deviceGeos == null)
                    return null;

                return deviceGeos.Where(device => device.IsValidPosition()).ToList();
            }
            else
            {
                var deviceGeos = DeviceGeometries(locationId);
                if (deviceGeos == null)
                    return null;

                return deviceGeos.Where(device => device.IsValidPosition() && device.RoomId != locationId).ToList();
            }
        }

        /// <summary>
        /// Devices assigned to an actual room, that is every device whose RoomId differs from the
        /// location id.
        /// </summary>
        public List<DeviceGeometry> DevicesInRealRooms(string locationId)
        {
            var deviceGeos = DeviceGeometries(locationId);
            if (deviceGeos == null)
                return null;

            return deviceGeos.Where(device => device.RoomId != locationId).ToList();
        }

        /// <summary>
        /// Returns false only when the stored icon already has a non-empty animation URL equal to
        /// the new icon's; every other case, including null input or an unknown device, returns
        /// true. Example: stored animation "a", new "a" gives false; stored "a", new "b" gives
        /// true.
        /// </summary>
        public bool SetIconInfo(DeviceIcon iconInfo)
        {
            bool ret = true;

            if (iconInfo != null)
            {
                // Cache is updated before the lookup so the icon survives even if the device is
                // not yet in any location.
                ExtraProperty(iconInfo.DeviceId).Icon = iconInfo;

                var deviceGeo = Find(iconInfo.DeviceId);
                Logger.Debug($"{logPrefix} Find: {iconInfo.DeviceId}: {deviceGeo?.Name}");
                if (deviceGeo != null)
                {

                    // If Icon from cloud has no animation URL, reload whole STMap for animation Icon
                    if (IsValidateIconInfo(deviceGeo.IconInfo))
                    {
                        if (deviceGeo.IconInfo.Icons.AnimationIcon.Equals(iconInfo?.Icons?.AnimationIcon))
                        {
                            ret = false;
                        }
                    }
                    // The icon is replaced whatever the return value is; the return value only
                    // reflects the animation URL comparison.
                    deviceGeo.IconInfo = iconInfo;
                    deviceGeo.ChangedFlag = true;
                    Logger.Debug($"{logPrefix} {iconInfo.DeviceId}: {deviceGeo}");
                }
            }

            return ret;
        }

        // IR trigger device marked only
        public void SetIR(string deviceId)
        {
            var deviceGeo = Find(deviceId);
            Logger.Debug($"{logPrefix} Find: {deviceId}: {deviceGeo?.IsIR} => true");

            ExtraProperty(deviceId).IsIR = true;

            if (deviceGeo != null)
            {
                deviceGeo.IsIR = true;
                deviceGeo.ChangedFlag = true;
            }
        }

        /// <summary>
        /// Always records the full state in the device's cache entry; the live geometry, if found
        /// in any location, is then patched and flagged changed.
        /// </summary>
        public void SetState(string deviceId, string deviceName, ActiveState state, string stateText, CloudDeviceStatus cloudStatus, bool runningState, DeviceControlType deviceControlType, string serverDPUri)
        {
            var deviceGeo = Find(deviceId);
            Logger.Debug($"{logPrefix} Find: {deviceId}: {deviceGeo?.Name} => {state}, {stateText}");

            ExtraProperty(deviceId).SetState(state, cloudStatus, stateText, runningState, deviceControlType, serverDPUri);

            if (deviceGeo != null)
            {
                // An empty name keeps the current one, and an empty serverDPUri below keeps the
                // current URI, so partial updates do not blank these fields.
                deviceGeo.Name = deviceName.IsNullOrEmpty() ? deviceGeo.Name : deviceName;
                deviceGeo.ActiveState = state;
                deviceGeo.StateText = stateText;
                deviceGeo.CloudStatus = cloudStatus;
                deviceGeo.RunningState = runningState;
                deviceGeo.DeviceControlType = deviceControlType;
                if (!serverDPUri.IsNullOrEmpty())
                {
                    deviceGeo.ServerDpUri = serverDPUri;
                }
                deviceGeo.ChangedFlag = true;
            }
        }

        /// <summary>
        /// Returns the patched geometry, or null when the id is in no location; the favorite flag
        /// is cached either way.
        /// </summary>
        public DeviceGeometry SetFavorite(string deviceId, bool FavoriteFlag = true)
        {
            var deviceGeo = Find(deviceId);
            Logger.Debug($"{logPrefix} SetFavorite: {deviceId}: {deviceGeo?.Name} => {FavoriteFlag}");

            ExtraProperty(deviceId).IsFavorite = FavoriteFlag;

            if (deviceGeo != null)
            {
                deviceGeo.IsFavorite = FavoriteFlag;
                deviceGeo.ChangedFlag = true;
            }

            return deviceGeo;
        }

        /// <summary>
        /// Collects devices of one location whose ChangedFlag is set. With resetAfterGet, flags are
        /// cleared across all locations after the list is built, so the returned devices still
        /// appear in it but now read ChangedFlag as false.
        /// </summary>
        public List<DeviceGeometry> ChangedDevices(string locationId, bool resetAfterGet)
        {
            var deviceGeos = DeviceGeometries(locationId);
            var changedDevices = deviceGeos?.FindAll(device => device.ChangedFlag)?.ToList();

            if (resetAfterGet)
            {
                ResetChangedFlag();
            }

            return changedDevices;
        }

        /// <summary>
        /// Dumps each location and the name and id of every device in it at debug level.
        /// </summary>
        public void Log()
        {
            foreach (KeyValuePair<string, List<DeviceGeometry>> entry in deviceGeometryMap)
            {
                Logger.Debug($"{logPrefix} ## Devices in Location: {entry.Key}");
                foreach (var device in entry.Value)
                {
                    Logger.Debug($"{logPrefix} #### {device.Name}, {device.DeviceId}");
                }
            }
        }

        /// <summary>
        /// Empties both the geometry index and the extra-property cache, so state cached for
        /// devices not yet added is lost too.
        /// </summary>
        public void Clear()
        {
            deviceGeometryMap.Clear();
            extraDevicePropertyMap.Clear();
        }

        /// <summary>
        /// True only when the icon, its Icons member and a non-empty animation URL are all present.
        /// </summary>
        private bool IsValidateIconInfo(DeviceIcon info)
        {
            return (info != null) && (info.Icons != null) && !string.IsNullOrEmpty(info.Icons.AnimationIcon);
        }

        /// <summary>
        /// Clears ChangedFlag on every device in every location, not just one.
        /// </summary>
        public void ResetChangedFlag()
        {
            deviceGeometryMap.ForEach(location =>
            {
                location.Value?.ForEach(device => device.ChangedFlag = false);
            });
        }

        /// <summary>
        /// Merge step shared by UpdateDevices and the public UpdateDevice: a device id already in
        /// the list is updated in place, otherwise the new object itself is stored.
        /// </summary>
        private void UpdateDevice(List<DeviceGeometry> deviceGeos, DeviceGeometry newDevice, bool updateDB)
        {
            Logger.Info($"{logPrefix} UpdateDevice");
            var existingDevice = deviceGeos.Find(device => device.DeviceId == newDevice.DeviceId);
            if (existingDevice == null)
            {
                AddDevice(deviceGeos, newDevice, updateDB);
            }
            else
            {
                UpdateDevice(existingDevice, newDevice, updateDB);
            }
        }

        /// <summary>
        /// Get-or-create lookup: a missing id gets a fresh ExtraDeviceProperty, so callers never
        /// receive null and every call registers the id.
        /// </summary>
        private ExtraDeviceProperty ExtraProperty(string deviceId)
        {
            if (!extraDevicePropertyMap.ContainsKey(deviceId))
            {
                extraDevicePropertyMap[deviceId] = new ExtraDeviceProperty();
            }

            return extraDevicePropertyMap[deviceId];
        }

        /// <summary>
        /// Tags the new device as self or st, flags it changed, then overlays cached state, energy,
        /// favorite and server URI before storing it. A non-null incoming icon replaces the cached
        /// one; a null incoming icon takes the cached one.
        /// </summary>
        private void AddDevice(List<DeviceGeometry> deviceGeos, DeviceGeometry newDevice, bool updateDB)
        {
            Logger.Info($"{logPrefix} AddDevice: {newDevice.DeviceId}");

            newDevice.Attribute =
                (newDevice.DeviceId == selfDeviceId ? DeviceAttribute.self : DeviceAttribute.st)
                    .ToString();
            newDevice.ChangedFlag = true;

            UpdateStateFromExtraMap(newDevice);
            UpdateEnergyFromExtraMap(newDevice);
            UpdateFavoriteFromExtraMap(newDevice);
            UpdateServerDPUriFromExtraMap(newDevice);
            newDevice.IconInfo = ValidIconInfo(newDevice.DeviceId, newDevice.IconInfo);

            deviceGeos.Add(newDevice);
            // Stored first, then passed to Assign on its cache entry so later setters see it.
            ExtraProperty(newDevice.DeviceId).Assign(newDevice);

            if (updateDB)
            {
                UpdateDB(newDevice);
            }
        }

        /// <summary>
        /// The incoming object is first overlaid with cached icon, state, energy, favorite, IR
        /// flag, control type and server URI, then copied onto the stored entry through Update,
        /// which keeps the stored object's identity for references held elsewhere.
        /// </summary>
        private void UpdateDevice(DeviceGeometry exstingDevice, DeviceGeometry newDevice, bool updateDB)
        {
            Logger.Info($"{logPrefix} UpdateDevice: {newDevice.DeviceId}");

            // Only use DS id in device(id)-icon pair, new or changed information
            newDevice.IconInfo = ValidIconInfo(newDevice.DeviceId, newDevice.IconInfo);
            UpdateStateFromExtraMap(newDevice);
            UpdateEnergyFromExtraMap(newDevice);
            UpdateFavoriteFromExtraMap(newDevice);
            UpdateIsIRFromExtraMap(newDevice);
            UpdateDeviceControlTypeFromExtraMap(newDevice);
            UpdateServerDPUriFromExtraMap(newDevice);

            exstingDevice.Update(newDevice);

            if (updateDB)
            {
                UpdateDB(exstingDevice);
            }
        }

        /// <summary>
        /// Writes a single device's map info only when its position is non-null and valid. The log
        /// line reads three elements each of Position and Size.
        /// </summary>
        private void UpdateDB(DeviceGeometry device)
        {
            if (device.Position != null && device.IsValidPosition())
            {
                Logger.Info($"{logPrefix} UpdateDB for {device.Name} placed:{device.Placed}, pos:({device.Position[0]}, {device.Position[1]}, {device.Position[2]}), size: ({device.Size[0]}, {device.Size[1]}, {device.Size[2]})");

                ThingsController.GetInstance().UpdateDeviceMapInfo(device.DeviceId, MapDSConverter.ToDeviceMapInfo(device), false);
                Logger.Debug($"{logPrefix} UpdateDeviceMapInfo Exit");
            }
        }

        /// <summary>
        /// Get-or-create lookup: an unknown location gets an empty list that stays in the map, so
        /// every public query also registers the location it was asked about.
        /// </summary>
        private List<DeviceGeometry> DeviceGeometries(string locationId)
        {
            if (!deviceGeometryMap.ContainsKey(locationId))
            {
                deviceGeometryMap[locationId] = new List<DeviceGeometry>();
            }

            return deviceGeometryMap[locationId];
        }

        /// <summary>
        /// A non-null icon overwrites the cached one and is returned; a null icon falls back to
        /// whatever is cached, which may also be null.
        /// </summary>
        private DeviceIcon ValidIconInfo(string deviceId, DeviceIcon iconInfo)
        {
            var property = ExtraProperty(deviceId);
            if (iconInfo != null)
            {
                property.Icon = iconInfo;
            }

            return property.Icon;
        }

        /// <summary>
        /// Cached control type replaces the incoming one whenever a cache entry exists, even one
        /// created only for another property.
        /// </summary>
        private void UpdateDeviceControlTypeFromExtraMap(DeviceGeometry device)
        {
            if (extraDevicePropertyMap.ContainsKey(device.DeviceId))
            {
                Logger.Debug($"{logPrefix} There is DeviceControlType information for {device.DeviceId} {device.DeviceControlType}");

                device.DeviceControlType = ExtraProperty(device.DeviceId).DeviceControlType;
            }
            Logger.Debug($"{logPrefix} There is no DeviceControlType information for {device.DeviceId} {device.DeviceControlType}");
        }

        /// <summary>
        /// Only a non-empty cached URI overrides the device's own; the early return skips the
        /// trailing log line.
        /// </summary>
        private void UpdateServerDPUriFromExtraMap(DeviceGeometry device)
        {
            if (extraDevicePropertyMap.ContainsKey(device.DeviceId))
            {
                Logger.Debug($"{logPrefix} There is ServerDPUrl information for " + device.DeviceId + " " + device.ServerDpUri);

                if (!ExtraProperty(device.DeviceId).ServerDpUri.IsNullOrEmpty())
                {
                    device.ServerDpUri = ExtraProperty(device.DeviceId).ServerDpUri;
                    return;
                }
            }

            Logger.Debug($"{logPrefix} There is no ServerDPUrl information for " + device.DeviceId + " " + device.ServerDpUri);
        }

        /// <summary>
        /// Any existing cache entry decides the IR flag, so an entry made by another setter carries
        /// its default IR value onto the device.
        /// </summary>
        private void UpdateIsIRFromExtraMap(DeviceGeometry device)
        {
            if (extraDevicePropertyMap.ContainsKey(device.DeviceId))
            {
                Logger.Debug($"{logPrefix} There is IsIR information for {device.DeviceId} {device.IsIR}");

                device.IsIR = ExtraProperty(device.DeviceId).IsIR;
            }
            else
            {
                Logger.Debug($"{logPrefix} There is no IsIR information for {device.DeviceId} {device.IsIR}");
            }
        }

        /// <summary>
        /// Running state, active state, cloud status and state text all come from the cache as one
        /// group whenever an entry exists.
        /// </summary>
        private void UpdateStateFromExtraMap(DeviceGeometry device)
        {
            if (extraDevicePropertyMap.ContainsKey(device.DeviceId))
            {
                var extraProperty = ExtraProperty(device.DeviceId);
                Logger.Debug($"{logPrefix} {device.Name}: {extraProperty.StateText}, {extraProperty.ActiveState}, {extraProperty.CloudStatus}, {extraProperty.RunningState}");

                device.RunningState = extraProperty.RunningState;
                device.ActiveState = extraProperty.ActiveState;
                device.CloudStatus = extraProperty.CloudStatus;
                device.StateText = extraProperty.StateText;
            }
            else
            {
                Logger.Debug($"{logPrefix} There is no state information for " + device.DeviceId + " " + device.Name);
            }
        }

        /// <summary>
        /// Energy is copied from the cache whenever an entry exists, which may set EnergyData to
        /// null if no reading was cached.
        /// </summary>
        private void UpdateEnergyFromExtraMap(DeviceGeometry device)
        {
            if (extraDevicePropertyMap.ContainsKey(device.DeviceId))
            {
                device.EnergyData = ExtraProperty(device.DeviceId).Energy;
            }
            else
            {
                Logger.Debug($"{logPrefix} There is no energy information for " + device.DeviceId + " " + device.Name);
            }
        }

        /// <summary>
        /// Favorite flag from the cache overrides the incoming one whenever an entry exists.
        /// </summary>
        private void UpdateFavoriteFromExtraMap(DeviceGeometry device)
        {
            if (extraDevicePropertyMap.ContainsKey(device.DeviceId))
            {
                device.IsFavorite = ExtraProperty(device.DeviceId).IsFavorite;
            }
            else
            {
                Logger.Debug($"{logPrefix} There is no Favorite information for " + device.DeviceId + " " + device.Name);
            }
        }

        #region disposable pattern

        //Public implementation of the IDisposable interface.
        public void Dispose()
        {
            // Runs the shared dispose logic and then stops the runtime from calling a finalizer
            // for this object.
            Logger.Start();
            //Dispose various held objects.
            Dispose(true);
            GC.SuppressFinalize(this);    //garbage collection of the disposed object is suppressed.
        }


        /// <summary>
        /// Managed objects in disposeBag are released only on the explicit disposing path;
        /// disposedValue is set either way so repeat calls are ignored.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    //dispose managed objects owned by the class here.
                    disposeBag.Dispose();
                }
                disposedValue = true;
            }
        }
        #endregion
    }
}
