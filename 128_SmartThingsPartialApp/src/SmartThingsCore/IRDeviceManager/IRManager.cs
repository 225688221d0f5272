/*
 * Tracks one IR device detection run in a process-wide singleton, fed by JSON messages that carry
 * a type, a group_id, a dev_count and a dev_info array. InitIRManager reads the group id and type
 * first to decide whether to reject the message, start a fresh detection or append devices to the
 * running one. ParseDetectedData then fills both the detection record and a flat parameter list,
 * and a fresh detection announces the first parameter entry through the framework manager's
 * AddIRDeviceRequested stream. GetDeviceName and GetDeviceType read the entry at the current
 * index, ClearIRDetectionData and Dispose reset the state, and GetInstance rebuilds the singleton
 * after disposal.
 */
#region Using directives

using System;
using SmartThingsPartialApp.Common;
using System.Collections.Generic;
using Tizen.TV.GarvaVel;
using SmartThingsPartialApp.SmartThingsCore.Event;
using Newtonsoft.Json;

#endregion

namespace SmartThingsPartialApp.SmartThingsCore.IRDeviceManager
{
    public class IRManager : IDisposable
    {
        private IRDeviceInfo Detectedinfo = new IRDeviceInfo();
        private readonly DisposeBag disposeBag = new DisposeBag();

        /// <summary>
        /// Exposed through IsDisposed so GetInstance can tell when the cached instance must be
        /// replaced.
        /// </summary>
        private bool disposedValue = false;

        public bool IsDisposed
        {
            get
            {
                return disposedValue;
            }
        }

        /// <summary>
        /// Holds every device parsed since the last clear. A fresh detection clears only the
        /// detection record, so this list is emptied only by ClearIRDetectionData.
        /// </summary>
        private List<IrDeviceParam> deviceList = new List<IrDeviceParam>();

        public IRManager()
        {
        }

        static Lazy<IRManager> instance = new Lazy<IRManager>(() => new IRManager());

        public static IRManager GetInstance()
        {
            // A disposed instance is never handed out; a new Lazy is swapped in, so callers get a
            // fresh manager with empty detection state.
            if (instance.Value.IsDisposed)
            {
                Logger.Info("IRManager is disposed. Create new IRManager..");
                instance = new Lazy<IRManager>(() => new IRManager());
            }
            return instance.Value;
        }

        public bool InitIRManager(string sData, bool bStatus)
        {
            /* json {'type':'online' or 'offline', 'group_id':'100_abcdefg', 'dev_count': 1, 'dev_info':[{'index':0, 'type':'Air Conditioner', 'name':'', 'mac':'000000000000', 'control_state': 0}]} */
            Logger.Start();
            GetGroupIDAndType(sData, out var groupID, out var type);
            Logger.Info("Group Id is " + groupID + " Type " + type);
            // With no group recorded, an online message returns false and any other type starts a
            // fresh detection. Once a group is recorded, only an online message for that same
            // group is appended, and every other message is logged and still returns true. For
            // example, with 100_a recorded, an online message for 100_a is appended and one for
            // 100_b is ignored.
            if (string.IsNullOrEmpty(Detectedinfo.GroupID))
            {
                Logger.Info("Existing Group id is empty");

                if (type == "online")
                {
                    Logger.Info("online type found must be ignored");
                    return false;
                }
                else
                {
                    Logger.Info("Fresh IR Detection...");
                    ParseDetectedData(sData, bStatus);
                }
            }
            else if (groupID == Detectedinfo.GroupID && type == "online")
            {
                ParseDetectedData(sData, bStatus, true);
            }
            else
            {
                Logger.Info("IR Detection is already in Progreess");
            }
            Logger.End();
            return true;
        }

        public string GetDeviceName()
        {
            // Returns an empty string when CurrentIndex is not inside the detected list, for
            // example index 0 when nothing has been detected.
            return 
                Detectedinfo.CurrentIndex < Detectedinfo.DetectedDevicesList.Count ? 
                Detectedinfo.DetectedDevicesList[Detectedinfo.CurrentIndex].Name : 
                "";
        }

        public string GetDeviceType()
        {
            return
                Detectedinfo.CurrentIndex < Detectedinfo.DetectedDevicesList.Count ?
                Detectedinfo.DetectedDevicesList[Detectedinfo.CurrentIndex].Type :
                "";
        }

        void GetGroupIDAndType(string sData, out string groupID, out string type)
        {
            /* json {'type':'online' or 'offline', 'group_id':'100_abcdefg', 'dev_count': 1, 'dev_info':[{'index':0, 'type':'Air Conditioner', 'name':'', 'mac':'000000000000', 'control_state': 0}]} */
            dynamic data = JsonConvert.DeserializeObject(sData);
            // Only group_id and type are read here; dev_count and dev_info are read later in
            // ParseDetectedData.
            groupID = data.group_id;
            type = data.type;
        }

        public List<IrDeviceParam> GetDeviceList()
        {
            return deviceList;
        }

        void ParseDetectedData(string sData, bool bStatus, bool append = false)
        {
            bool notify = false;
            bool online = false;

            dynamic data = JsonConvert.DeserializeObject(sData);

            string devType = data.type;
            string groupID = data.group_id;
            // The running total comes from the message's dev_count, not from the length of
            // dev_info.
            int count = data.dev_count;

            Logger.Info($"Type: {devType} GroupID: {groupID} DevCnt: {count}");

            // Appending adds this message's count to the total and marks its devices online, while
            // keeping the recorded group, type and current index.
            if (append)
            {
                online = true; //online type
                Detectedinfo.Count += count;
                Logger.Info($"online + offline Device : {Detectedinfo.Count}");

            }
            else
            {
                // A fresh detection replaces the group, type and count with this message's values,
                // restarts at index 0 and arms the notification.
                Logger.Info("Local detection");
                Detectedinfo.GroupID = groupID;
                Detectedinfo.Type = devType;
                Detectedinfo.Count = count;
                Detectedinfo.CurrentIndex = 0;
                Detectedinfo.DetectedDevicesList.Clear();
                notify = true;
            }

            foreach (var device in data.dev_info)
            {
                string mac = device.mac;
                string deviceName = device.name;
                int index = device.index;
                string deviceType = device.type;
                int control_state = device.control_state;
                // The display name is the device name, a space, then the converted type string, so
                // an empty name leaves a leading space.
                string name = deviceName + " " + SmartThingsPartialApp.STComponent.IRControl.IRUtils.ConvertToSIDString(deviceType);

                Logger.Info($"mac: {mac} name: {name} sindex: {index} devType {deviceType} sControlState: {control_state} Detectedinfo->iCurrDetection: {Detectedinfo.CurrentDetection} ");

                // bStatus comes from the caller and is stored on every device from this message.
                Detectedinfo.DetectedDevicesList.Add(new legacy_detected_device_info(mac, name, deviceType, control_state, bStatus, index, online));
                deviceList.Add(new IrDeviceParam
                {
                    Codeset = mac,
                    Name = name,
                    DeviceType = deviceType,
                    DetectionType = "",
                    Visible = false,
                    ControlState = control_state,
                    Index = index
                });


                // Counts every device parsed, including appended ones, and is reset only by
                // ClearIRDetectionData.
                Detectedinfo.CurrentDetection++;
            }

            // Only fresh detections notify, so devices appended from online messages never raise
            // AddIRDeviceRequested.
            if (notify && deviceList.Count > 0)
            {
                FrwkManager.GetInstance().AddIRDeviceRequested.OnNext(new Interaction<IrDeviceParam>(deviceList[0]));
            }
        }

        public void ClearIRDetectionData()
        {
            // With the group id empty, the next InitIRManager call treats its message as the start
            // of a new detection.
            Detectedinfo.GroupID = "";
            Detectedinfo.Type = "";
            Detectedinfo.Count = 0;
            Detectedinfo.CurrentIndex = 0;
            Detectedinfo.CurrentDetection = 0;
            Detectedinfo.DetectedDevicesList.Clear();
            deviceList.Clear();
            Logger.End();
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeat calls do nothing. disposeBag is released only on the Dispose()
            // path, while the detection data is cleared on both paths.
            if (!disposedValue)
            {
                if (disposing)
                {
                    disposeBag.Dispose();
                }
                ClearIRDetectionData();
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
