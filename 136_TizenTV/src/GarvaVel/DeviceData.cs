/*
 * Keeps the device set held by DataBase<IDevice> in step with incoming changes. Added and updated
 * devices are filtered so that only those whose location is already known to Fsm survive, and the
 * results are announced through the Added, Updated and Removed events. A property list that names
 * a device id is stored in DeferredData until a device with that id is in Data; ApplyDeferredData
 * then passes it to Update and drops it. Removing a device and Clear both discard deferred
 * entries, so a stale list is not replayed if the id reappears.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tizen.TV.GarvaVel
{
    internal class DeviceData : DataBase<IDevice>
    {
        public event EventHandler<DeviceAddedArgs> Added;
        public event EventHandler<DeviceUpdatedArgs> Updated;
        public event EventHandler<DeviceRemovedArgs> Removed;

        /// <summary>
        /// Keyed by device id. A second list for the same id replaces the first, so only the latest
        /// deferred list per device is kept.
        /// </summary>
        private Dictionary<String, PropertyList> DeferredData = new Dictionary<string, PropertyList>();
        /// <summary>
        /// Only the added and updated sets are filtered; removals pass through even when their
        /// location is unknown.
        /// </summary>
        protected override void Validate(ref CompareResult<IDevice> result)
        {
            Validate(ref result.AddedDict);
            Validate(ref result.UpdatedDict);
        }

        protected override void InvokeAdded(in Dictionary<String, IDevice> addedDict)
        {
            // With no subscriber it returns before building a list, so no args object is created.
            if (Added == null)
            {
                Logger.Info("DeviceAdded EH null!");
                return;
            }

            // A null addedDict yields a null list, and the event is still raised with it.
            var added_list = addedDict?.Values.ToList();

            DeviceAddedArgs args = new DeviceAddedArgs(added_list);
            Added?.Invoke(this, args);
        }

        protected override void InvokeRemoved(in Dictionary<string, IDevice> removedDict)
        {
            if (Removed == null)
            {
                Logger.Info("DeviceRemoved EH null!");
                return;
            }
            // Removal subscribers receive only the ids, not the device objects.
            var removedList = removedDict?.Keys.ToList();

            DeviceRemovedArgs args = new DeviceRemovedArgs(removedList);
            Removed?.Invoke(this, args);
        }

        protected override void InvokeUpdated(in Dictionary<string, IDevice> updatedDict)
        {
            if (Updated == null)
            {
                Logger.Info("DeviceUpdated EH null!");
                return;
            }
            var updatedList = updatedDict?.Values.ToList();

            // Unlike InvokeAdded, a null dictionary stops here and no Updated event is raised.
            if (updatedList == null)
            {
                Logger.Info("InvokeUpdated list is null!");
                return;
            }
            updatedList?.ForEach(item => Logger.Info("name:" + item.Name + ", id:" + item.Id + ", statetext:" + item.StateText));

            DeviceUpdatedArgs args = new DeviceUpdatedArgs(updatedList);
            Updated?.Invoke(this, args);
        }

        protected override void AddDeferredData(in PropertyList propertyList)
        {
            // The id stays empty unless ReadProperty writes to it through the ref argument, and an
            // empty id is rejected below.
            string deviceId = String.Empty;
            propertyList.ReadProperty(PropertyKey.DeviceId, ref deviceId);

            if (deviceId == String.Empty)
            {
                Logger.Error("deviceId is empty");
                return;
            }

            DeferredData[deviceId] = propertyList;

            Logger.Info("deviceId:"+deviceId+" deferred data added");
        }

        /// <summary>
        /// Walks every deferred entry. Ids already in Data are replayed and removed; the rest wait
        /// for a later call. For example, with deferred ids A and B and only A in Data, A is
        /// applied and B stays.
        /// </summary>
        protected override void ApplyDeferredData()
        {
            foreach (KeyValuePair<string, PropertyList> item in DeferredData.ToList())
            {
                var deviceId = item.Key;
                var propertyList = item.Value;
                if (Data.ContainsKey(deviceId))
                {
                    Update(ServiceNames.SmartThings, propertyList);
                    // The foreach walks a copy of DeferredData, so removing from it here is safe.
                    DeferredData.Remove(deviceId);
                    Logger.Info("deviceId:" + deviceId + " deferred data removed");
                }
            }
        }

        protected override void ApplyRemoved(in Dictionary<string, IDevice> removedDict)
        {
            foreach (var item in removedDict)
            {
                var id = item.Key;
                var device = item.Value;

                Data.Remove(id);
                // Also drops any pending deferred list, so it is not applied if a device with the
                // same id is added later.
                DeferredData.Remove(id);
                Logger.Info($"Device removed. id: {id}, name: {device}");
            }
        }

        public override void Clear()
        {
            base.Clear();
            DeferredData.Clear();
        }

        public override void PrintAll()
        {
            foreach(KeyValuePair<String, IDevice> item in Data)
            {
                var device = item.Value;
                Logger.Info($"[Device] Id:{device.Id}, RoomId:{device.RoomId}, LocId:{device.LocationId}, Name:{device.Name}, StateText:{device.StateText}, activeState:{device.ActiveState}, RunningState:{device.RunningState}, CloudState:{device.CloudState}, controllable:{device.Controllable} ServerDpUri:{device.ServerDpUri}");
                foreach (ISubDevice subDevice in device.SubDevices)
                {
                    Logger.Info($"[SubDevice] subDevice name:{subDevice.Name}, stateText:{subDevice.StateText}, activeState:{subDevice.ActiveState}, iconUrl:{subDevice.IconUrl}, actionUrl:{subDevice.ActionUrl}, actionState:{subDevice.ActionState}, controlType:{subDevice.ControlType}");
                }
            }
        }

        /// <summary>
        /// Replaces the caller's dictionary through ref with a new one. It keeps devices whose
        /// LocationId is non-empty and known to Fsm as an ILocation. For example, 5 devices, one
        /// with an empty LocationId and one with an unknown location, leave 3 and log "preCount:5
        /// -&gt; postCount:3".
        /// </summary>
        private void Validate(ref Dictionary<string, IDevice> dict)
        {
            var preCount = dict.Count;
            // The empty-id check runs first, so Fsm is only asked about non-empty location ids.
            dict = dict?.Where(item => item.Value.LocationId != String.Empty)
                    .Where(item => {
                        if (Fsm.Instance.ContainsId<ILocation>(item.Value.LocationId)) return true;
                        Logger.Info($"LocationId Not Found in Data. filtered device: {item.Value}");
                        return false;
                    })
                    .ToDictionary(item => item.Key, item => item.Value);

            var postCount = dict.Count;
            if (preCount > postCount)
            {
                Logger.Info($"preCount:{preCount} -> postCount:{postCount} : Data has been Validated");
            }
        }
    }
}
