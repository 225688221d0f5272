/*
 * Keeps Bluetooth device records keyed by Id. It raises DeviceFound when a device is added and
 * BtDeviceUpdated when a property list changes a device. Update reads the device MAC from the
 * property list and passes the list to a handler chosen by service name and list name. Only when
 * that handler reports a change does it fetch the device's current record from Fsm.Instance and
 * pass it to InvokeUpdated as a one-entry dictionary.
 */
using Tizen.TV.GarvaVel.Info;
using System.Collections.Generic;
using System.Linq;

namespace Tizen.TV.GarvaVel
{
    internal class BtData : DataBase<IBT>
    {
        public event System.EventHandler<BTDeviceFoundArgs> DeviceFound;
        public event System.EventHandler<BTDeviceUpdatedArgs> BtDeviceUpdated;

        protected override void InvokeUpdated(in Dictionary<string, IBT> updatedDict)
        {
            Logger.Info($"Bt InvokeUpdated");

            // Returning early when nobody subscribes skips building the list and the per-device
            // logging.
            if (BtDeviceUpdated == null)
            {
                Logger.Info("BtDeviceUpdated EH null!");
                return;
            }

            // A null dictionary gives a null list through ?., but an empty dictionary gives an
            // empty list, and the event still fires for it.
            List<IBT> updatedList = updatedDict?.Values.ToList();
            if (updatedList == null)
            {
                Logger.Info("InvokeUpdated list is null!");
                return;
            }

            foreach (var Bt in updatedList)
            {
                Logger.Info("try to invoke bt device updated for mac:" + Bt.Id);
            }

            var btDeviceUpdatedArgs = new BTDeviceUpdatedArgs(in updatedList);
            BtDeviceUpdated?.Invoke(this, btDeviceUpdatedArgs);
        }

        public override void Add(in IBT newBt)
        {
            // Assigning by Id replaces any record already stored under the same Id, and
            // DeviceFound is raised either way.
            Data[newBt.Id] = newBt;
            Logger.Info($"new [IBt] Device Added to Data: {newBt}");

            var btDeviceFoundArgs = new BTDeviceFoundArgs(in newBt);
            DeviceFound?.Invoke(this, btDeviceFoundArgs);
        }

        public override void Update(string serviceName, PropertyList propertyList)
        {
            var propertyListName = propertyList.GetName();
            var deviceId = string.Empty;

            // Without the MAC nothing identifies the device, so the handler is never run.
            if (!propertyList.ReadProperty(BtPropertyKey.DeviceMac, ref deviceId))
            {
                Logger.Info($"read failed for device id. do nothing");
                return;
            }
            Logger.Info("serviceName:" + serviceName + ", propertyListName:" + propertyListName + ", deviceMac:" + deviceId + " to be updated");

            // The handler is looked up from both the service name and the property list name, so
            // the same list name can be handled differently under another service.
            var handler = PropertyListHandlerFactory.Create(serviceName, propertyListName).Handler();
            var handlerResult = handler.Invoke(propertyList);
            // NoInvoke means the handler found nothing that needs reporting, so no event is
            // raised.
            if (handlerResult.InvokeType == InvokeType.NoInvoke)
            {
                Logger.Info($"Nothing Changed - ");
                return;
            }

            var updatedDict = new Dictionary<string, IBT>();
            // The record comes from Fsm.Instance rather than Data, keyed by the MAC read above, so
            // subscribers get whatever that store holds after the handler ran.
            updatedDict[deviceId] = Fsm.Instance.GetItem<IBT>(deviceId);
            InvokeUpdated(updatedDict);
        }

        public override void PrintAll()
        {
            foreach (var item in Data)
            {
                var device = item.Value;
                Logger.Info($"[Bt-Device] Codeset:{device.Id}, Name:{device.Name}, Connected:{device.IsConnected}, Bonded:{device.IsBonded}, SubType:{device.SubDeviceType}, InfoSync:{device.InfoSync}");
            }
        }
    }
}
