/*
 * Keeps the device collection in step with incoming changes, tells subscribers what changed, and
 * builds device objects from endpoints. DeviceData plugs into DataBase<IDevice> through overrides.
 * Validate filters the added and updated sets of a comparison result. The Invoke methods raise the
 * Added, Updated and Removed events. ApplyRemoved drops entries from both the base Data map and a
 * local deferred map. A property list that arrives for a device id is parked by AddDeferredData
 * and replayed through Update once ApplyDeferredData finds that id in Data. DeviceFactory picks a
 * concrete device class from the endpoint's service name and, for SmartThings endpoints, from its
 * sub-device type.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Tizen.TV.GarvaVel
{
    internal class DeviceData : DataBase<IDevice>
    {
        /// <summary>
        /// Pending property lists keyed by device id; a later list for the same id overwrites the
        /// earlier one, so only the newest is replayed.
        /// </summary>
        private Dictionary<string, PropertyList> DeferredData = new Dictionary<string, PropertyList>();

        public event EventHandler<DeviceAddedArgs> Added;
        public event EventHandler<DeviceUpdatedArgs> Updated;
        public event EventHandler<DeviceRemovedArgs> Removed;

        protected override void Validate(ref CompareResult<IDevice> result)
        {
            // Only the added and updated sets are filtered; the removed set is left as is.
            Validate(ref result.AddedDict);
            Validate(ref result.UpdatedDict);
        }

        protected override void InvokeAdded(in Dictionary<string, IDevice> addedDict)
        {
            // With no subscriber, nothing is built or raised and the call is only logged; the
            // Removed and Updated paths do the same.
            if (Added == null)
            {
                Logger.Info($"DeviceAdded EH null!");
                return;
            }

            var addedList = addedDict?.Values?.ToList();
            var args = new DeviceAddedArgs(addedList);
            Added?.Invoke(this, args);
        }

        protected override void InvokeRemoved(in Dictionary<string, IDevice> removedDict)
        {
            if (Removed == null)
            {
                Logger.Info($"DeviceRemoved EH null!");
                return;
            }

            // Removal hands subscribers only the device ids (the keys), while added and updated
            // hand over the device objects.
            var removedList = removedDict?.Keys?.ToList();
            var args = new DeviceRemovedArgs(removedList);
            Removed?.Invoke(this, args);
        }

        protected override void InvokeUpdated(in Dictionary<string, IDevice> updatedDict)
        {
            if (Updated == null) 
            {
                Logger.Info($"DeviceUpdated EH null!");
                return;
            }

            var updatedList = updatedDict?.Values?.ToList();
            // This is null only when updatedDict is null; an empty dictionary gives an empty list,
            // and the event is still raised.
            if (updatedList == null)
            {
                Logger.Info("InvokeUpdated list is null!");
                return;
            }

            updatedList?.ForEach(item => {
                Logger.Info(@$"name:{item.Name}, id:{item.Id}, statetext:{item.StateText}");
            });

            var args = new DeviceUpdatedArgs(updatedList);
            Updated?.Invoke(this, args);
        }

        protected override void AddDeferredData(in PropertyList propertyList)
        {
            string deviceId = string.Empty;
            // deviceId starts empty, so if ReadProperty does not set it, the list is dropped with
            // an error below.
            propertyList.ReadProperty(PropertyKey.DeviceId, ref deviceId);
            if (deviceId == string.Empty)
            {
                Logger.Error($"deviceId is empty");
                return;
            }

            DeferredData[deviceId] = propertyList;
            Logger.Info($"deviceId:{deviceId} deferred data added");
        }

        protected override void ApplyDeferredData()
        {
            // Only ids already present in Data are replayed; the others stay parked for a later
            // call.
            foreach (var item in DeferredData)
            {
                if (Data.ContainsKey(item.Key))
                {
                    // Each replay goes through Update as a SmartThings change, and its entry is
                    // then taken out of the deferred map.
                    Update(ServiceNames.SmartThings, item.Value);
                    DeferredData.Remove(item.Key);
                    Logger.Info($"deviceId:{item.Key} deferred data removed");
                }
            }
        }

        protected override void ApplyRemoved(in Dictionary<string, IDevice> removedDict)
        {
            foreach (var item in removedDict)
            {
                string key = item.Key;
                IDevice value = item.Value;

                // Return values are discarded, so an id missing from either map is simply skipped.
                _ = Data.Remove(key);
                _ = DeferredData.Remove(key);

                Logger.Info($"Device removed. id: {key}, name: {value}");
            }
        }

        public override void Clear()
        {
            // Deferred lists are cleared as well, so none can be replayed after a reset.
            base.Clear();
            DeferredData.Clear();
        }

        public override void PrintAll()
        {
            foreach (var item in Data)
            {
                IDevice device = item.Value;
                Logger.Info($"[Device] Id:{device.Id}, RoomId:{device.RoomId}, LocId:{device.LocationId}, Name:{device.Name}, StateText:{device.StateText}" +
                    $", activeState:{device.ActiveState}, RunningState:{device.RunningState}, CloudState:{device.CloudState}, controllable:{device.Controllable}" +
                    $" ServerDpUri:{device.ServerDpUri}");

                foreach (ISubDevice sub in device.SubDevices)
                {
                    Logger.Info($"[SubDevice] subDevice name:{sub.Name}, stateText:{sub.StateText}, activeState:{sub.ActiveState}" +
                         $", iconUrl:{sub.IconUrl}, actionUrl:{sub.ActionUrl}, actionState:{sub.ActionState}, controlType:{sub.ControlType}");
                }
            }
        }

        private void Validate(ref Dictionary<string, IDevice> dict)
        {
            // dict.Count is read before the null-conditional chain, so a null dictionary throws
            // here; a non-null dictionary is required.
            int preCount = dict.Count;

            // Keeps only entries whose LocationId is non-empty and is a location Fsm already
            // holds. For example, 5 devices, one with an empty LocationId and one with an unknown
            // id, leave 3, and the 5 -> 3 change is logged. The filtered copy replaces the
            // caller's dictionary through ref.
            dict = dict?.Where(item => item.Value.LocationId != string.Empty)?
                .Where(item =>
                {
                    if (Fsm.Instance.ContainsId<ILocation>(item.Value.LocationId)) // return true if data exist
                        return true;
                    Logger.Info($"LocationId Not Found in Data. filtered device: {item.Value}");
                    return false;
                })?
                .ToDictionary(item => item.Key, item => item.Value);

            int postCount = dict.Count;
            if (preCount != postCount)
            {
                Logger.Info($"preCount:{preCount} -> postCount:{postCount} : Data has been Validated");
            }
        }
    }

    internal class DeviceFactory
    {
        /// <summary>
        /// Dispatches on the endpoint's service name; any name not listed throws
        /// NotSupportedException instead of returning null.
        /// </summary>
        public static IDevice Create(in Endpoint endpoint)
        {
            string serviceName = endpoint.GetServiceName();
            switch (serviceName)
            {
                case ServiceNames.SmartThings:
                    return CreateSt(in endpoint);
                case ServiceNames.Ir:
                    return new Ir(endpoint);
                case ServiceNames.Wifi:
                    return new Wifi(endpoint);
                case ServiceNames.Source:
                    return new Source(endpoint);
                case ServiceNames.Ble:
                    return new Ble(endpoint);
                case ServiceNames.BT:
                    return new BT(endpoint);
                default:
                    throw new NotSupportedException("Unknown Service Name");
            }
        }

        private static IDevice CreateSt(in Endpoint endpoint)
        {
            string subDeviceType = endpoint.GetSubDeviceType();
            // Camera and RingDoorbell both map to Camera; any other sub-device type, including an
            // unrecognized one, becomes a plain Device.
            Device deivce = subDeviceType switch
            {
                SubDeviceTypeKey.Camera => new Camera(endpoint),
                SubDeviceTypeKey.RingDoorbell => new Camera(endpoint),
                SubDeviceTypeKey.Refrigerator => new Refrigerator(endpoint),
                // for Connectivity hub
                SubDeviceTypeKey.Hub => new Hub(endpoint),
                _ => new Device(endpoint)
            };
            return deivce;
        }
    }
}
