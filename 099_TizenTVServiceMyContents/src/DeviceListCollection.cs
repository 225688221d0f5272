/*
 * Keeps an in-memory list of attached USB and PTP storage devices, fills it from JSON device lists
 * returned by MCSealWrap, and keeps it current through storage callbacks. USB entries use the
 * mount path as their key and PTP entries use the serial number. Both are stored as MCDeviceModel
 * in one Object list, and lookups cast them back. An Added USB event starts a 300 ms one-shot
 * timer that rescans both lists. A Removed USB event, or a Removed event for the launched DLNA
 * server, updates state right away; if it was the device being browsed, the status machine moves
 * to disconnect and the process is either asked to exit or the browser flag is cleared.
 * Subscribers given to BindCmd hear about connects, disconnects and updates, and a mediator event
 * makes the class publish the focused source device to system settings as a JSON string.
 */
extern alias TizenSystemInformation;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using TextResources.TextResources;
using TizenSystemInformation::Tizen.TV.System.Information;
using Tizen.TV.System;
using Tizen.TV.Multimedia.ContentService;
using System.Threading;
namespace Tizen.TV.Service.MyContents
{
    public class DeviceListCollection
    {
        /// <summary>
        /// Holds every tracked device as an MCDeviceModel boxed as Object. searchDevice matches on
        /// Id, which is the mount path for USB entries and the serial number for PTP entries.
        /// </summary>
        List<Object> dataList;
        event DeviceConnect connect;
        event DeviceDisConnect disconnect;
        event DeviceUpdate update;
        /// <summary>
        /// One-shot rescan timer started by Added events. It is replaced on each new Added event,
        /// so a burst of events closer than 300 ms apart leads to a single rescan.
        /// </summary>
        Tizen.NUI.Timer getAllUsbDeviceListTimer;
        /// <summary>
        /// Stays false until getAllUsbList runs. Until then, new devices are added to dataList
        /// silently without raising connect.
        /// </summary>
        bool notifyAddFlag = false;
        /// <summary>
        /// Raised only when getUsbListFromCSF adds a new entry, and lowered when a removed device
        /// of a class other than 1 is found. PTP scans never change it. Copied to
        /// MCGlobal.UsbDeviceCount.
        /// </summary>
        private int usbCount = 0;
        private bool isDeviceEventReg = false;

        /// <summary>
        /// Marker values that getValidIndex uses to record whether a candidate partition index is
        /// already taken.
        /// </summary>
        private int NoValid = 0;
        private int Valid = 1;

        // for get USB device info
        private const string STORAGE_DEVICE = "storage_devices";
        private const string STORAGE_NAME = "storage_name";
        private const string STORAGE_ID = "storage_id";
        private const string STORAGE_IP = "storage_ip";
        private const string STORAGE_BQUAVILORDEV = "storage_bQuavilorDev";//dlna
        private const string STORAGE_SERIAL_NUMBER = "storage_serialnumber";
        private const string STORAGE_MOUNT_PATH = "storage_mountpath";
        private const string STORAGE_MODEL_NAME = "storage_modelname";//dlna
        private const string STORAGE_STITCH_ENGINE_VERSION = "storage_stitchengineversion";//dlna
        private const string STORAGE_AVAILABLE_SIZE = "storage_availablesize";
        private const string STORAGE_TOTAL_SIZE = "storage_totalsize";
        private const string STORAGE_VENDOR = "storage_vendor";
        private const string STORAGE_ADDRESS = "storage_address";
        private const string STORAGE_BUS = "storage_bus";
        private const string STORAGE_EVENT = "storage_event";
        private const string STORAGE_CLASS = "storage_class";

        /// <summary>
        /// The callback delegates are built once in the constructor and kept in fields, so
        /// RegisterDeviceEvent always passes the same instances.
        /// </summary>
        private Tizen.TV.Multimedia.ContentService.StoragesNotificationCB dlnaeventcb = null;
        private Tizen.TV.Multimedia.ContentService.StoragesNotificationCB usbevent = null;
        /// <summary>
        /// Only prepares the list, the mediator subscription and the callback delegates. No storage
        /// callbacks arrive until RegisterDeviceEvent is called.
        /// </summary>
        public DeviceListCollection()
        {
            MCLogger.E("DeviceListCollection constract");
            dataList = new List<object>();
            // Each "SetEdenSource" mediator event rewrites the focused-source setting through
            // updateSourceFocusedDevice.
            Service.Flux.SAF.EventMediator.On("SetEdenSource", onUpdateSourceFocusedDevice);
            dlnaeventcb = new Tizen.TV.Multimedia.ContentService.StoragesNotificationCB(onDLNAEvent);
            usbevent = new Tizen.TV.Multimedia.ContentService.StoragesNotificationCB(usbEvent);
            MCLogger.E("DeviceListCollection constract end");
        }

        /// <summary>
        /// The DLNA callback is registered only after SetUSBEvent succeeds, and the flag is set
        /// only then. A failed attempt leaves isDeviceEventReg false, so a later call retries both
        /// registrations. Repeat calls after a success only log.
        /// </summary>
        public void RegisterDeviceEvent()
        {
            MCLogger.E("RegisterDeviceEvent ");

            if (isDeviceEventReg) {
                MCLogger.E("RegisterDeviceEvent alreay register");
            } else {
                //Register usb event first, otherwise dlna will receive usb event
                if (MCSealWrap.GetInstance().SetUSBEvent(usbevent)) {
                    MCLogger.E("Register dlna event!");
                    MCSealWrap.GetInstance().RegisterDlnaCallback(dlnaeventcb);
                    isDeviceEventReg = true;
                }
            }
        }

        /// <summary>
        /// Clears the flag before unsetting, so the next RegisterDeviceEvent registers both
        /// callbacks again.
        /// </summary>
        public void UnRegisterDeviceEvent()
        {
            MCLogger.E("");
            isDeviceEventReg = false;
            MCSealWrap.GetInstance().UnsetDeviceEvent();
        }

        /// <summary>
        /// Starts the initial scan on a worker task and returns at once. The log of the launch
        /// device type below can run before the scan has finished.
        /// </summary>
        public void GetAllDevice()
        {
            MCLogger.E("GetAllDevice");
                
            getAllUsbList();
            MCLogger.E(string.Format("LaunchParamters.GetInstance().DeviceType: [{0}]", MCLaunchParamters.GetInstance().DeviceType));
        }

        /// <summary>
        /// Handlers are appended with +=, so calling this twice with the same delegates makes each
        /// event fire twice per change.
        /// </summary>
        public void BindCmd(DeviceConnect connect, DeviceDisConnect disconnect, DeviceUpdate update)
        {
            this.connect += connect;
            this.disconnect += disconnect;
            this.update += update;
        }

        public int GetUsbCount()
        {
            return usbCount;
        }

        /// <summary>
        /// Handles only Removed events from the DLNA callback; any other event type just wraps and
        /// disposes the storage item. The item is disposed after the handler returns, so
        /// removeDLNADevice must not keep a reference to it.
        /// </summary>
        private void onDLNAEvent(IntPtr user_data, StorageEvent eventtype, ref StorageHandle storages)
        {
            MCLogger.E(string.Format("onDLNAEvent eventtype = [{0}]", eventtype));

            StorageItem item = new StorageItem(storages);

            if (null == item) {
                MCLogger.E("item is null!");
                return;
            }

            switch (eventtype) {
                case StorageEvent.Removed:
                    removeDLNADevice(item);
                    break;
                default:
                    break;
            }

            item.Dispose();
        }

        /// <summary>
        /// Acts only when the removed server's Id equals the DLNAId the app was launched with;
        /// other DLNA removals are ignored. For the current server it saves the name and icon path
        /// to vconf and moves the status machine to the disconnect state. It then either sets
        /// DeviceRemoveFlag and triggers "ExitMycontentsProcess", or, when GetTerminateStatus is
        /// false, only marks the content browser as gone.
        /// </summary>
        private void removeDLNADevice(StorageItem storage)
        {
            if (null == storage) {
                MCLogger.E(" deviceList is null, return");
                return;
            }

            String devId = storage.Id;

            if (devId.Equals(MCLaunchParamters.GetInstance().DLNAId)) {
                String devName = MCLaunchParamters.GetInstance().DeviceName;

                MCLogger.E("disconnected device name = [" + devName + "]");
                writeDlnaDisconenctInfo(devName);

                MCStatusMachine.ChangeStatus(StatusMachine_Action.DISCONNECT_CURRENT_BROWSER_DEVICE);

                if (MCGlobal.GetInstance().GetTerminateStatus()) {
                    MCGlobal.GetInstance().DeviceRemoveFlag = true;
                    Service.Flux.SAF.EventMediator.Trigger("ExitMycontentsProcess", null);
                } else {
                    MCLogger.E("current in browser DLNA, IsMusicPlayerAppExist is true need not terminate process");
                    MCAppStatus.GetInstance().IsContentBrowserExist = false;
                }
            }
        }

        /// <summary>
        /// Handles the USB storage callback. For Removed, the key is built the same way the scan
        /// methods build it (mount path for USB, serial number for class 1), so the lookup finds
        /// the entry a scan created.
        /// </summary>
        private void usbEvent(IntPtr user_data, StorageEvent eventtype, ref StorageHandle storages)
        {
            StorageItem item = new StorageItem(storages);

            if (null == item) {
                MCLogger.E("item is null!");
                return;
            }

            MCDeviceModel device = null;
            MCCommonDefine.DeviceType type = MCCommonDefine.DeviceType.DEVICE_TYPE_NONE;
            bool currentDeviceRemove = false;

            StorageEvent type1 = eventtype;

            MCLogger.E(string.Format("usbEvent eventType: [{0}]", type1));
            switch (type1) {
                case StorageEvent.Removed:
                    MCLogger.E(" usbEvent eventType=2 !!!!!!!!!!");
                    var deviceId = item.MountPath;
                    MCLogger.E("usbEvent deviceId: [" + deviceId + "]");

                    // A Class value of 1 marks a PTP device; any other value is handled as mounted
                    // USB storage here.
                    int deviceClass = (int) item.Class;
                    MCLogger.E(string.Format("usbEvent deviceClass: [{0}]", deviceClass));
                    MCLogger.E("current mount path = [" + MCLaunchParamters.GetInstance().MountPath + "]");

                    if (1 == deviceClass) {
                        type = MCCommonDefine.DeviceType.DEVICE_TYPE_PTP;
                        MCLogger.E("This is PTP device, no id,  use serial NO: [" + item.SerialNumber + "]");
                        deviceId = item.SerialNumber;
                    } else {
                        MCLogger.E("usbEvent usb");
                    }
                    MCLogger.E("device disconnect deviceId ["+ deviceId + "]");

                    //find device from id;
                    device = searchDevice(deviceId);
                    if (null != device) {
                        // usbCount is only raised by getUsbListFromCSF, so a removal reported as
                        // class 1 leaves it unchanged.
                        if (MCCommonDefine.DeviceType.DEVICE_TYPE_PTP != type) {
                            usbCount--;
                        }
                        dataList.Remove(device);
                        MCLogger.E("trigger disconnect event");
                        disconnect?.Invoke(device);
                    } else {
                        MCLogger.E("usbEvent device = null");
                    }

                    // A PTP device counts as the browsed one when its bus and address match the
                    // launch parameters, since it has no mount path to compare; a USB device
                    // counts when its mount path matches. The PTP thumbnail none-cache is cleared
                    // on any PTP removal, current or not.
                    if (MCCommonDefine.DeviceType.DEVICE_TYPE_PTP == type) {
                        int bus = item.Bus;
                        int address = item.Address;
                        //if remove device, is current ptp device
                        if (bus == MCLaunchParamters.GetInstance().PtpBus && address == MCLaunchParamters.GetInstance().PtpAddress) {
                            MCLogger.E("usbEvent same PTP");
                            currentDeviceRemove = true;
                        }
                        MCLogger.E("PTP device disconnected, clear PTP nonecache");
                        MCThumbStorageUtil.RemoveThumbNoneCacheFolder();
                    } else {
                        if (MCLaunchParamters.GetInstance().MountPath == deviceId) {
                            currentDeviceRemove = true;
                        }
                    }

                    // Same disconnect handling as removeDLNADevice: exit the process with
                    // DeviceRemoveFlag set, or just clear IsContentBrowserExist when termination
                    // is not allowed.
                    if (currentDeviceRemove) {
                        MCStatusMachine.ChangeStatus(StatusMachine_Action.DISCONNECT_CURRENT_BROWSER_DEVICE);

                        if (MCGlobal.GetInstance().GetTerminateStatus()) {
                            MCGlobal.GetInstance().DeviceRemoveFlag = true;
                            Service.Flux.SAF.EventMediator.Trigger("ExitMycontentsProcess", null);
                        } else {
                            MCLogger.E("onUsbDeviceEvent current browser USB, IsMusicPlayerAppExist is true need not terminate process");
                            MCAppStatus.GetInstance().IsContentBrowserExist = false;
                        }
                    }
                    // Published even when no entry was found, so MCGlobal gets the count after
                    // every removal.
                    MCGlobal.GetInstance().UsbDeviceCount = usbCount;
                    break;
                case StorageEvent.Added:
                    MCLogger.E(" onUsbDeviceEvent  eventType=1 ");
                    // Timers are restarted rather than stacked. For example, three Added events
                    // 100 ms apart leave one timer, which fires 300 ms after the last event.
                    if (getAllUsbDeviceListTimer != null) {
                        MCLogger.E(" onUsbDeviceEvent  remove getAllUsbDeviceListTimer ");
                        getAllUsbDeviceListTimer.Stop();
                        getAllUsbDeviceListTimer.Dispose();
                        getAllUsbDeviceListTimer = null;
                    }

                    if (getAllUsbDeviceListTimer == null) {
                        MCLogger.E(" onUsbDeviceEvent  add getAllUsbDeviceListTimer ");
                        getAllUsbDeviceListTimer = new Tizen.NUI.Timer(300);
                        getAllUsbDeviceListTimer.Tick += GetAllUsbDeviceListTimerTick;
                        getAllUsbDeviceListTimer.Start();
                    }
                    break;
                default:
                    break;
            }

            item.Dispose();
        }

        /// <summary>
        /// Runs the PTP scan and then the USB scan, whatever the launch device type. Returning
        /// false stops the NUI timer, so each timer fires once. The timer object stays in the field
        /// until the next Added event disposes it.
        /// </summary>
        private bool GetAllUsbDeviceListTimerTick(object source, Tizen.NUI.Timer.TickEventArgs e)
        {
            MCLogger.E("GetAllUsbDeviceListTimerTick time out");
            getPtpListFromCSF();
            getUsbListFromCSF();
            return false;
        }

        /// <summary>
        /// Stores the removed DLNA server's name and image path in vconf. A null or empty image
        /// path is written as "", so an icon path left from an earlier removal is overwritten.
        /// </summary>
        private void writeDlnaDisconenctInfo(string name)
        {
            MCLogger.E("dicconnected dlna device name: "+ name);
            Vconf.SetString(MCCommonDefine.DB_MEMORY_REMOVED_DLNA_DEVICE, name);

            string imagePath = MCLaunchParamters.GetInstance().DeviceImage;

            MCLogger.E("disconnected dlna deviceImage: " + imagePath);
            if (imagePath != "" && imagePath != null) {
                Vconf.SetString(MCCommonDefine.DB_MEMORY_REMOVED_DLNA_DEVICE_ICON_PATH, imagePath);
            } else {
                Vconf.SetString(MCCommonDefine.DB_MEMORY_REMOVED_DLNA_DEVICE_ICON_PATH, "");
            }
        }
        /// <summary>
        /// Reads the PTP list JSON, whose "storage_devices" member is turned into a string and
        /// parsed again, and loops over the first "count" entries. Class 1 entries are matched by
        /// serial number. A known entry gets its names and storage id refreshed and raises update.
        /// An unknown entry is added with index 1 and type PTP, and raises connect only when
        /// notifyAddFlag is set. A count of 0 leaves the loop empty, and usbCount is not touched
        /// here.
        /// </summary>
        public void getPtpListFromCSF()
        {
            LitJson.JsonData res = MCSealWrap.GetInstance().GetPtpList();
            if (null == res) {
                MCLogger.E(" res is null, return");
                return;
            }
            MCLogger.E(string.Format(" res: [{0}]", res));
            int count = (int) res["count"];
            MCLogger.E(string.Format(" count: [{0}]", count));

            MCDeviceModel device;
            LitJson.JsonData deviceList = null;
            LitJson.JsonData deviceData = null;
            deviceList = LitJson.JsonMapper.ToObject(res[STORAGE_DEVICE].ToString());

            if (deviceList == null) {
                MCLogger.E(" deviceList is null, return");
                return;
            }
            for (int i = 0; i < count; i++) {
                deviceData = deviceList[i];

                //1 is ptp, 0 is usb
                if ((int)deviceData[STORAGE_CLASS] != 1) {
                    MCLogger.E("It is not PTP device ");
                    continue;
                }

                var devName = (string) deviceData[STORAGE_NAME];
                var devSN = (string) deviceData[STORAGE_SERIAL_NUMBER];

                // Gear 360 detection is not done here, so every PTP entry is stored with false.
                var isGear360 = false;

                // The serial number is the PTP key; usbEvent looks up removed PTP devices by the
                // same value.
                string deviceUniqueId = devSN;
                device = searchDevice(deviceUniqueId);
                if (null != device) {
                    MCLogger.I("device is not null");
                    device.DisplayName = devName;
                    device.StorageId = (string)deviceData[STORAGE_ID];
                    device.SerialNumber = devSN;
                    device.Name = (string) deviceData[STORAGE_NAME];
                    device.IsGear360 = isGear360;
                    update?.Invoke(device);
                    MCLogger.I("device is not null end");
                } else {
                    MCLogger.I("device is null");
                    device = new MCDeviceModel(1, devName, (string) deviceData[STORAGE_MOUNT_PATH], (UInt64)Int64.Parse(deviceData[STORAGE_AVAILABLE_SIZE].ToString(), global::System.Globalization.CultureInfo.InvariantCulture),
                            (UInt64)Int64.Parse(deviceData[STORAGE_TOTAL_SIZE].ToString(), global::System.Globalization.CultureInfo.InvariantCulture), devSN, (string) deviceData[STORAGE_ID], (string) deviceData[STORAGE_VENDOR], MCCommonDefine.DeviceType.DEVICE_TYPE_PTP,
                            (int)deviceData[STORAGE_ADDRESS], (int)deviceData[STORAGE_BUS], "", false);
                    device.IsGear360 = isGear360;
                    device.Id = deviceUniqueId;
                    device.Name = (string) deviceData[STORAGE_NAME];
                    dataList.Add(device);

                    if (notifyAddFlag) {
                        connect?.Invoke(device);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the USB list JSON and merges it into dataList by mount path. A count of 0 returns
        /// before MCGlobal.UsbDeviceCount is written, so the last published count stays. Class 0
        /// entries with no mount path or "n/a" are skipped; entries of other classes are not
        /// filtered here. A new entry raises usbCount, and raises connect when notifyAddFlag is
        /// set. A known entry is refreshed and raises update.
        /// </summary>
        public void getUsbListFromCSF()
        {
            LitJson.JsonData res = MCSealWrap.GetInstance().GetUSBList();
            if (null == res) {
                MCLogger.E("result = null, return");
                return;
            }
            MCLogger.E(string.Format("result: [{0}]", res));
            int count = (int)res["count"];

            MCLogger.E(string.Format("count: [{0}]", count));

            if (0 == count) {
                MCLogger.E(" count = 0");
                return;
            }

            MCDeviceModel device;
            LitJson.JsonData deviceList = null;
            LitJson.JsonData deviceData = null;
            deviceList = LitJson.JsonMapper.ToObject(res[STORAGE_DEVICE].ToString());
            MCLogger.E(string.Format("..... deviceList: [{0}]", deviceList));

            if (null != deviceList) {
                for (int i = 0; i < count; i++) {
                    deviceData = deviceList[i];

                    //class: 1 is PTP, 0 is USB
                    if (((int)deviceData[STORAGE_CLASS] == 0) && (deviceData[STORAGE_MOUNT_PATH] == null || deviceData[STORAGE_MOUNT_PATH].ToString() == "n/a")) {
                        MCLogger.E("New device deviceList.mountPath == null");
                        continue;
                    }

                    var devName = (string) deviceData[STORAGE_NAME];
                    var devSN = (string) deviceData[STORAGE_SERIAL_NUMBER];
                    bool isUhd = false;
                    // The vendor goes into the vendor parameter and the name into the name
                    // parameter.
                    isUhd = getUHDVideoPackFlag((string) deviceData[STORAGE_VENDOR], devName);
                    // The mount path is the unique key for USB entries; usbEvent finds removed USB
                    // devices by the same value.
                    var deviceUniqueId = (string) deviceData[STORAGE_MOUNT_PATH];
                    MCLogger.E("getUsbListFromCSF device i:  " + deviceData.ToString());
                    // Partitions of one disk share name and serial, so each partition gets its own
                    // index. The first keeps the plain name and later ones get a suffix, e.g. a
                    // second partition of "Disk" shows as "Disk(2)".
                    int index = getPartitionLabelIndex(devName, devSN, deviceUniqueId);
                    MCLogger.E("Same device partitionLabelIndex: " + index);

                    if (index > 1) {
                        devName = devName + "(" + index + ")";
                    }

                    device = searchDevice((string) deviceData[STORAGE_MOUNT_PATH]);

                    if (null != device) {
                        MCLogger.E("update device");
                        device.DisplayName = devName;
                        device.StorageId = (string)deviceData[STORAGE_ID];
                        device.Index = index;
                        device.SerialNumber = devSN;
                        device.AvailableSize = Int64.Parse(deviceData[STORAGE_AVAILABLE_SIZE].ToString(), global::System.Globalization.CultureInfo.InvariantCulture);
                        device.TotalSize = Int64.Parse(deviceData[STORAGE_TOTAL_SIZE].ToString(), global::System.Globalization.CultureInfo.InvariantCulture);
                        device.Uhd = isUhd;
                        // Name keeps the raw storage name while DisplayName carries the suffix,
                        // because getPartitionLabelIndex compares on Name.
                        device.Name = (string) deviceData[STORAGE_NAME];
                        update?.Invoke(device);
                    } else {
                        	MCLogger.E("add device:");
                        usbCount++;
                        device = new MCDeviceModel(index, devName, (string) deviceData[STORAGE_MOUNT_PATH], (UInt64)Int64.Parse(deviceData[STORAGE_AVAILABLE_SIZE].ToString(), global::System.Globalization.CultureInfo.InvariantCulture),
                            (UInt64)Int64.Parse(deviceData[STORAGE_TOTAL_SIZE].ToString(), global::System.Globalization.CultureInfo.InvariantCulture), devSN, (string) deviceData[STORAGE_ID], (string) deviceData[STORAGE_VENDOR], MCCommonDefine.DeviceType.DEVICE_TYPE_USB,
                            (int)deviceData[STORAGE_ADDRESS], (int)deviceData[STORAGE_BUS], "", false);

                        device.Id = deviceUniqueId;
                        device.Uhd = isUhd;
                        device.Name = (string) deviceData[STORAGE_NAME];
                        dataList.Add(device);

                        if (notifyAddFlag) {
                            connect?.Invoke(device);
                        }
                        MCLogger.E("finish adding device");
                    }
                }
            }
            MCGlobal.GetInstance().UsbDeviceCount = usbCount;
        }
        //UHD Video
        private Boolean getUHDVideoPackFlag(String vendor, String name) {
            Boolean flag = false;
            MCLogger.E("getUHDVideoPackFlag");
            if (vendor.Equals("UHD Video Pack") && name.Equals("UHD Video Pack") ||
                (vendor.Equals("Quavilor") && name.Equals("Quavilor STORY Station")) ||
                (vendor.Equals("Quavilor") && name.Equals("UHD Video Pack"))) {
                    flag = true;
            }
            return flag;
        }

        /// <summary>
        /// Sets notifyAddFlag before scanning, so devices found from now on raise connect. The scan
        /// then runs on a thread-pool task: the PTP list only when the app was launched for a PTP
        /// device, the USB list always.
        /// </summary>
        private void getAllUsbList()
        {
            notifyAddFlag = true;
            Task.Run(() =>
            {
                if (MCCommonDefine.DeviceType.DEVICE_TYPE_PTP == MCLaunchParamters.GetInstance().DeviceType) {
                    getPtpListFromCSF();
                }
                getUsbListFromCSF();
            });
        }

        /// <summary>
        /// Picks the partition index for a USB entry by looking at entries with the same serial and
        /// raw name. If one of them already has this mount path, its index is reused, so a rescan
        /// keeps the same label. Otherwise it gathers the indexes in use and their maximum
        /// (starting the maximum at 1), and getValidIndex picks the lowest free one.
        /// </summary>
        private int getPartitionLabelIndex(String name, String sn, String id){
            List<int> usedIndexVector  = new List<int>();
            int MaxIndex = 1;
            int ValidIndex = 0;
            bool DiskIdIsSame = false;
            MCDeviceModel deviceModel = null;
            MCLogger.E("getPartitionLabelIndex name : [" + name + "], sn: [" + sn + "], id: [" + id + "]");

            for (int i = 0; i < dataList.Count; i++) {
                deviceModel = (MCDeviceModel)dataList[i];
                if(sn == deviceModel.SerialNumber && deviceModel.Name == name) {
                    // The break leaves deviceModel pointing at the matching entry, which the
                    // DiskIdIsSame branch below reads.
                    if (deviceModel.Id == id) {
                        DiskIdIsSame = true;
                        MCLogger.E("getPartitionLabelIndex find same device ");
                        break;
                    }
                    usedIndexVector.Add(deviceModel.Index);

                    if(MaxIndex < deviceModel.Index) {
                        MaxIndex = deviceModel.Index;
                    }
                }
            }

            if(DiskIdIsSame) {
               ValidIndex = deviceModel.Index;
            }else {
                ValidIndex = getValidIndex(usedIndexVector, MaxIndex);
            }

            MCLogger.E(string.Format("getPartitionLabelIndex ValidIndex: [{0}]", ValidIndex));
            return ValidIndex;
        }

        /// <summary>
        /// Returns the lowest index from 1 to MaxIndex that is not in usedIndexVector, or MaxIndex
        /// + 1 when all are taken. Examples: an empty list gives 1; used {1, 3} with max 3 gives 2;
        /// used {1, 2} with max 2 ends the loop with valid at NoValid and gives 3.
        /// </summary>
        private int getValidIndex(List<int> usedIndexVector, int MaxIndex){
            int FirstValidIndex = 1;
            int valid = 1;

            if(usedIndexVector.Count > 0)
            {
                for(int i = 1; i <= MaxIndex; i++) {
                    valid = Valid;
                    for(int j = 0; j < usedIndexVector.Count; j++){
                        if(i == usedIndexVector[j]){
                            valid = NoValid;
                            break;
                        }
                    }

                    if (valid == Valid) {
                        FirstValidIndex = i;
                        break;
                    }
               }
           }

           // valid is NoValid here only when every i up to MaxIndex was in use. With an empty list
           // valid stays 1, and the result is 1.
           if (valid == NoValid) {
               FirstValidIndex = MaxIndex + 1;
           }
           MCLogger.E(string.Format("ValidIndex: [{0}]",FirstValidIndex));
           return FirstValidIndex;
       }

        /// <summary>
        /// Returns the first entry whose Id equals the given key, or null when none does, since
        /// List.Find returns the default value when nothing matches.
        /// </summary>
        private MCDeviceModel searchDevice(string id)
        {
            MCLogger.E("searchDevice  id : [" + id + "]");
            int rocount = dataList.Count;
            MCLogger.E(string.Format("searchDevice  deviceCount : [{0}]", rocount));

            return (MCDeviceModel)dataList.Find(device => {
                return ((MCDeviceModel) device).Id == id;
            });
        }

        /// <summary>
        /// Looks up by MountPath rather than Id, and returns null when no entry matches.
        /// </summary>
        public MCDeviceModel getDeviceModel (String mountPath)
        {
            MCLogger.E("getDeviceModel mountPath = [" + mountPath + "]");
            return (MCDeviceModel) dataList.Find(device =>  {
               return ((MCDeviceModel) device).MountPath == mountPath;
           });
        }

        /// <summary>
        /// Returns a new list holding the entries of the requested type. The list is separate from
        /// dataList, but the MCDeviceModel objects in it are the same instances.
        /// </summary>
        public List<Object> GetDeviceList(MCCommonDefine.DeviceType type)
        {
            MCLogger.E(string.Format("GetDeviceList type: [{0}]", type));

            List<Object> retList = new List<Object>();
            MCLogger.E(string.Format("GetDeviceList dataList.Count = [{0}]", dataList.Count));

            for (int i = 0; i < dataList.Count; i++) {
                if (((MCDeviceModel)dataList[i]).Type == type) {
                    MCLogger.E("GetDeviceList find device");
                    retList.Add((MCDeviceModel)dataList[i]);
                }
            }
            return retList;
        }

        /// <summary>
        /// Returns "" for a null or empty mount path without calling MCSealWrap. Otherwise the id
        /// comes straight from GetUsbStorageId rather than from dataList.
        /// </summary>
        public string GetStorageId(String mountPath)
        {
            string res = "";
            MCLogger.E(" mountPath: [" + mountPath + "]");

            if (string.IsNullOrEmpty(mountPath)) {
                return res;
            }

            res = MCSealWrap.GetInstance().GetUsbStorageId(mountPath);
            MCLogger.E(" res: [" + res + "]");

            return res;
        }

        /// <summary>
        /// The loop does not stop at the first match, so if several entries share the mount path,
        /// the last one's serial is returned; "" when none matches.
        /// </summary>
        public String GetSerial(String mountPath)
        {
            MCLogger.E("mountPath = [" + mountPath + "]");
            String serialNo = "";
            for (int i = 0; i < dataList.Count; i++) {
                if (((MCDeviceModel)dataList[i]).MountPath == mountPath) {
                    serialNo = ((MCDeviceModel)dataList[i]).SerialNumber;
                }
            }
            MCLogger.E("return ...... sn = [" + serialNo + "]");
            return serialNo;
        }

        /// <summary>
        /// Writes the device the content browser is showing to the
        /// AllrangeSourceFocusedDeviceInformation setting as a hand-built JSON string. Nothing is
        /// written when the browser is not open, when the launch type is none of DLNA, Smart View,
        /// USB or PTP, or when the current PTP device is not in dataList. DLNA and Smart View use
        /// the DLNA id; USB uses the storage id plus mount path; PTP uses serial, bus and address.
        /// </summary>
        void updateSourceFocusedDevice()
        {
            string uuid = "";
            string source_value = "";
            MCLogger.E("updateSourceFocusedDevice ");
            if (!MCAppStatus.GetInstance().IsContentBrowserExist) {
                MCLogger.E("updateSourceFocusedDevice mycontent is not exist return");
                return ;
            }

            if (MCCommonFunction.IsDLNADevice(MCLaunchParamters.GetInstance().DeviceType) || MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType)) {
                uuid = MCLaunchParamters.GetInstance().DLNAId;

                {
                    source_value = "{\"source_type\":\"dlna\",\"uuid\":\"" + uuid + "\"}";
                    SystemSettings.SetValueString(SystemSettingsKey.AllrangeSourceFocusedDeviceInformation, source_value);
                }
            } else if (MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType)) {

                uuid = GetStorageId(MCLaunchParamters.GetInstance().MountPath);

                {
                    source_value = "{\"source_type\":\"usb\",\"uuid\":\"" + uuid + "\",\"mount_path\":\"" + MCLaunchParamters.GetInstance().MountPath + "\"}";
                    SystemSettings.SetValueString(SystemSettingsKey.AllrangeSourceFocusedDeviceInformation, source_value);
                }
            } else if (MCCommonFunction.IsPTPDevice(MCLaunchParamters.GetInstance().DeviceType)) {
                MCDeviceModel curPtpDev = getCurPtpDev();
                if (curPtpDev == null)
                    return;
                uuid = curPtpDev.SerialNumber;

               {
                    source_value = "{\"source_type\":\"ptp\",\"uuid\":\"" + uuid + "\",\"bus_number\":\"" + curPtpDev.Bus.ToString() + "\",\"address_number\":\"" + curPtpDev.Address.ToString() + "\"}";
                    SystemSettings.SetValueString(SystemSettingsKey.AllrangeSourceFocusedDeviceInformation, source_value);
                }
            } else {  // devtype is none ,not set
             }
            MCLogger.E("updateSourceFocusedDevice source_value: [" + source_value + "]");
        }

        /// <summary>
        /// Finds the entry whose address and bus equal the PTP launch parameters; the as-cast skips
        /// anything that is not an MCDeviceModel. Returns null when none matches.
        /// </summary>
        private MCDeviceModel getCurPtpDev()
        {
            MCDeviceModel deviceModel;
            int curAddress = MCLaunchParamters.GetInstance().PtpAddress;
            int curBus = MCLaunchParamters.GetInstance().PtpBus;
            for (int i = 0; i < dataList.Count; i++) {
                deviceModel = dataList[i] as MCDeviceModel;
                if (deviceModel != null) {
                    if (deviceModel.Address == MCLaunchParamters.GetInstance().PtpAddress && deviceModel.Bus == MCLaunchParamters.GetInstance().PtpBus) {
                        return deviceModel;
                    }
                }
            }
            MCLogger.E("getCurPtpDev, Can not find PTP device ");
            return null;
        }

        /// <summary>
        /// Mediator handler for "SetEdenSource"; the payload is ignored.
        /// </summary>
        private void onUpdateSourceFocusedDevice(Object o)
        {
            updateSourceFocusedDevice();
        }
    }
}
