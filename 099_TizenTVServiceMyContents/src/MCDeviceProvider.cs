/*
 * Tracks USB and PTP devices for the rest of the service through one shared instance that holds a
 * DeviceListCollection. The constructor hands that collection three private callbacks, so its
 * connect, disconnect and update reports reach every listener added through RegisterListener.
 * RegisterDeviceEvent has to be called for the collection to start reporting, and
 * UnRegisterDeviceEvent stops it. The other public methods pass lookups by mount path, device
 * type, or USB address and bus to the collection, without keeping any device state of their own.
 */
using System.Collections.Generic;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.System;


namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// import usb or ptp device 
    /// </summary>
    public class MCDeviceProvider
    {
        /// <summary>
        /// Created by the static field initializer when the class is first used, so every
        /// GetInstance call returns this one object and every caller shares the same listeners.
        /// </summary>
        private static MCDeviceProvider instance = new MCDeviceProvider();
        /// <summary>
        /// The three events are multicast delegates fed by RegisterListener and UnregisterListener
        /// and raised only by the matching on* callback below.
        /// </summary>
        private event DeviceConnect connectEvent;    //device event
        private event DeviceDisConnect disconnectEvent; //device event
        private event DeviceUpdate updateEvent;         //device event
        private DeviceListCollection deviceListCollection = null;
        
        /// <summary>
        /// constract 
        /// </summary>
        private MCDeviceProvider()
        {
            MCLogger.E(" constract");
            deviceListCollection = new DeviceListCollection();
            // Binding the private callbacks here makes this class the only subscriber of the
            // collection, and the events above pass each notification on to any number of
            // listeners.
            deviceListCollection.BindCmd(new DeviceConnect(onConnect), new DeviceDisConnect(onDisConnect), new DeviceUpdate(onUpdate));
            MCLogger.E(" constract end");
        }

        /// <summary>
        /// Register device event
        /// </summary>
        public void RegisterDeviceEvent()
        {
            MCLogger.E("");
            // Device notifications start only after this call, so listeners added earlier get
            // nothing until then.
            deviceListCollection.RegisterDeviceEvent();
        }

        /// <summary>
        /// Unregister device event
        /// </summary>
        public void UnRegisterDeviceEvent()
        {
            MCLogger.E("");
            deviceListCollection.UnRegisterDeviceEvent();
        }

        /// <summary>
        /// connect event callback
        /// </summary>
        /// <param name="device">device</param>
        private void onConnect(MCDeviceModel device)
        {
            MCLogger.E(" onConnect");
            // A null check is needed because an event with no subscribers is null and calling it
            // would throw.
            if (connectEvent != null)
            {
                connectEvent(device);
            }
            MCLogger.E(" onConnect end");
        }
        /// <summary>
        /// disconnect event callback
        /// </summary>
        /// <param name="device">device</param>
        private void onDisConnect(MCDeviceModel device)
        {
            MCLogger.E("onDisConnect");
            if (disconnectEvent != null)
            {
                disconnectEvent(device);
            }
        }
        /// <summary>
        /// update event callback
        /// </summary>
        /// <param name="device">device</param>
        private void onUpdate(MCDeviceModel device)
        {
            MCLogger.E(" onUpdate");
            if (updateEvent != null)
            {
                updateEvent(device);
            }
        }
        /// <summary>
        /// get DeviceProvider instance
        /// </summary>
        /// <returns>model instance</returns>
        public static MCDeviceProvider GetInstance()
        {
            MCLogger.E(" GetInstance");
            return instance;
        }

        /// <summary>
        /// Asks the collection to fetch the whole device list; the result is not returned here.
        /// </summary>
        public void GetAllDevice()
        {
            MCLogger.E(" GetAllDevice ");
            deviceListCollection.GetAllDevice();
        }

        /// <summary>
        /// Looks for the PTP device with this address and bus pair and returns its IsGear360 flag;
        /// the answer is false when there is no PTP list, no match, or the entry is not an
        /// MCDeviceModel.
        /// </summary>
        public bool IsGear360(int address, int bus)
        {
            MCLogger.E(string.Format(" check if IsGear360m,  address: [{0}] bus: [{1}]", address, bus));
            bool ret = false;
            List<object> ptpList = deviceListCollection.GetDeviceList(MCCommonDefine.DeviceType.DEVICE_TYPE_PTP);
            if (ptpList == null)
            {
                MCLogger.E("ptpList is null, return");
                return ret;
            }
            var ptpCount = ptpList.Count;
            for (int i = 0; i < ptpCount; i++)
            {
                // Entries are stored as object, so any that are not MCDeviceModel get skipped and
                // never match.
                MCDeviceModel tempDevice = ptpList[i] as MCDeviceModel;
                if(tempDevice == null)
                {
                    continue;
                }
                if (address == tempDevice.Address && bus == tempDevice.Bus)
                {
                    ret = tempDevice.IsGear360;
                    MCLogger.E(string.Format("DeviceProvider  IsGear360 find ptp device, IsGear360: [{0}]", ret));
                    // The first device whose address and bus both match decides the result, so any
                    // later duplicates are ignored.
                    break;
                }
            }
            return ret;
        }        
        
        /// <summary>
        /// Register event handler
        /// </summary>
        /// <param name="connect">connect event</param>
        /// <param name="disconnect">disconnect event</param>
        /// <param name="update">update event</param>
        public void RegisterListener(DeviceConnect connect, DeviceDisConnect disconnect, DeviceUpdate update)
        {
            MCLogger.E(" RegisterListener");
            // Each handler is optional, so a caller can subscribe to only the events it needs by
            // passing null for the others.
            if (connect != null)
            {
                connectEvent += connect;
            }
            if (disconnect != null)
            {
                disconnectEvent += disconnect;
            }
            if (update != null)
            {
                updateEvent += update;
            }
        }
        /// <summary>
        /// UnRegister event handler
        /// </summary>
        /// <param name="connect">connect event</param>
        /// <param name="disconnect">disconnect event</param>
        /// <param name="update">update event</param>
        public void UnregisterListener(DeviceConnect connect, DeviceDisConnect disconnect, DeviceUpdate update)
        {
            MCLogger.E(" UnregisterListener");
            if (connect != null)
            {
                // Removing a delegate that was never added leaves the event as it was, so calling
                // this with the same handlers more than once has no further effect.
                connectEvent -= connect;
            }
            if (disconnect != null)
            {
                disconnectEvent -= disconnect;
            }
            if (update != null)
            {
                updateEvent -= update;
            }
        }

        /// <summary>
        /// get storage id
        /// </summary>
        /// <param name="mountPath">storage path</param>
        /// <returns>storage id</returns>
        public string GetStorageId(string mountPath)
        {
            // The collection's result replaces this initial value, so the caller gets whatever
            // GetStorageId returns for the path.
            string id = "";
            MCLogger.E(" mountPath = [" + mountPath + "]");
            id = deviceListCollection.GetStorageId(mountPath);
            MCLogger.E(" id = [" + id + "]");
            return id;
        }

        /// <summary>
        /// get storage serial
        /// </summary>
        /// <param name="mountPath">storage path</param>
        /// <returns>storage serial</returns>
        public string GetSerial(string mountPath)
        {
            string serial = "";
            serial = deviceListCollection.GetSerial(mountPath);
            return serial;
        }

        /// <summary>
        /// get usb list
        /// </summary>
        /// <returns></returns>
        public List<object> GetUsbDeviceList()
        {
            MCLogger.E(" GetUsbDeviceList ");
            if (deviceListCollection != null)
            {
                // Passes back the collection's own list for the USB device type, not a copy made
                // by this class.
                return deviceListCollection.GetDeviceList(MCCommonDefine.DeviceType.DEVICE_TYPE_USB);
            }
            else
            {
                MCLogger.E(" GetUsbDeviceList return null");
                return null;
            }
        }

        public int GetUsbCount()
        {
            return deviceListCollection.GetUsbCount();
        }

        /// <summary>
        /// get deviceModel by mountpath
        /// </summary>
        /// <param name="mountPath"></param>
        /// <returns>device model</returns>
        public MCDeviceModel GetDeviceModel(string mountPath)
        {
            MCLogger.E("DeviceProviderl mountPath = [" + mountPath + "]");
            // The device is found by its mount path, so callers holding only a storage path can
            // get the full model.
            return deviceListCollection.getDeviceModel(mountPath);
        }  
    }
}
