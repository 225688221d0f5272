/*
 * Holds Bluetooth devices keyed by Id and raises two events: DeviceFound when Add stores a device,
 * and BtDeviceUpdated when Update learns of a property change. Update reads the device MAC from
 * the incoming PropertyList and runs a handler chosen by service name and list name. Only when the
 * handler's result asks for an invoke does it fetch the current device from Fsm.Instance and pass
 * a one-entry map to InvokeUpdated.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tizen.TV.GarvaVel
{
    internal class BtData : DataBase<IBT>
    {
        public event EventHandler<BTDeviceFoundArgs> DeviceFound;
        public event EventHandler<BTDeviceUpdatedArgs> BtDeviceUpdated;
        protected override void InvokeUpdated(in Dictionary<string, IBT> updatedDict)
        {
            Logger.Info($"Bt InvokeUpdated");

            // Subscribers are checked first, so the list is never built when nobody is listening.
            if (BtDeviceUpdated == null)
            {
                Logger.Info($"BtDeviceUpdated EH null!");
                return;
            }

            // The null-conditional turns a null map into an early return instead of an exception.
            var updatedList = updatedDict?.Values.ToList();
            if (updatedList == null)
            {
                Logger.Info($"InvokeUpdated list is null!");
                return;
            }

            foreach (var e in updatedList)
            {
                Logger.Info($"try to invoke bt device updated for mac:{e.Id}");
            }

            BTDeviceUpdatedArgs p = new BTDeviceUpdatedArgs(in updatedList);
            BtDeviceUpdated?.Invoke(this, p);
        }

        public override void Add(in IBT newBt)
        {
            // An entry with the same Id is overwritten, and DeviceFound fires in either case.
            Data[newBt.Id] = newBt;
            Logger.Info($"new [IBt] Device Added to Data: {newBt}");
            BTDeviceFoundArgs p = new BTDeviceFoundArgs(in newBt);
            DeviceFound?.Invoke(this, p);
        }
        public override void Update(string serviceName, PropertyList propertyList)
        {
            string plName = propertyList.GetName();
            string deviceMac = string.Empty;
            // Without a MAC there is no key for the updated map, so the update is dropped before
            // any handler runs.
            if (!propertyList.ReadProperty(BtPropertyKey.DeviceMac, ref deviceMac))
            {
                Logger.Info("read failed for device id. do nothing");
                return;
            }

            Logger.Info($"serviceName:{serviceName}, propertyListName:{plName}, deviceMac:{deviceMac} to be updated");
            var calledHandler = PropertyListHandlerFactory.Create(serviceName, plName).Handler();
            var resType = calledHandler(propertyList);
            if (InvokeType.NoInvoke == resType.InvokeType)
            {
                Logger.Info($"Nothing Changed - ");
                return;
            }

            // Only the device named in this property list is reported, not the whole Data set, and
            // its value comes from Fsm.Instance rather than from Data.
            var onlyUpdatedChild = new Dictionary<string, IBT>();
            onlyUpdatedChild[deviceMac] = Fsm.Instance.GetItem<IBT>(deviceMac);

            InvokeUpdated(in onlyUpdatedChild);
        }

        public override void PrintAll()
        {
            foreach (var e in Data)
            {
                var value = e.Value;
                Logger.Info($"[Bt-Device] Codeset:{value.Id}, Name:{value.Name}, Connected:{value.IsConnected}" +
                    $", Bonded:{value.IsBonded}, SubType:{value.SubDeviceType}, InfoSync:{value.InfoSync}");
            }
        }
    }
}
