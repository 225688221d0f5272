/*
 * Keeps an in-memory list of the devices and modes that the framework manager reports, and pushes
 * those with a positive count in the most-used database into the most-used UI model.
 * InitDeviceManager opens the database, subscribes to changes of the most_used vconf key and
 * starts a deferred load: a task started through FSParallelThread arms a one-shot timer, and only
 * its expiry calls FrwkManager.InitFrwkManager. Framework callbacks then arrive as added, updated
 * and removed events that fill DeviceList and ModeList and forward entries to the registered
 * MostUsedManager. The vconf callback either clears the lists and deletes the database files on a
 * ClearCache marker, or increments the stored count and refreshes the matching UI entry. Icon URLs
 * are cached per id in two dictionaries that the framework side writes and reads through the icon
 * methods.
 */
using CompDigitalButlerPreview.Database;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using SystemTimers = System.Timers;
using System.Collections.Generic;
using System.Threading.Tasks;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.GarvaVel;
using Tizen.TV.SmartThingsPreview.FrwkInterfaceManager;
using Tizen.TV.System;
using Tizen.Tv.App.CoBA.Components.SmartThingsPreview;
using Tizen.Utility;
using static CompDigitalButlerPreview.Database.MostUsedDBManager;

namespace Tizen.TV.SmartThingsPreview.DeviceManager
{  
    /// <summary>
    /// Reached only through GetDeviceManager, since the constructor is private; the getter creates
    /// the instance on first access and returns that same object afterwards.
    /// </summary>
    internal class DeviceManager
    {
        private static DeviceManager DeviceManagerObj = null;
        /// <summary>
        /// All UI model changes made in this class (add, update, remove, refresh, sign-in and scene
        /// result) go through this shared object.
        /// </summary>
        Tizen.Tv.App.CoBA.Components.SmartThingsPreview.MostUsedManager registeredDeviceManager;
        /// <summary>
        /// Static and assigned only in InitDeviceManager, so every event handler that reads or
        /// increments counts assumes InitDeviceManager has already run; before that it is null.
        /// </summary>
        static MostUsedDBManager MostUsedDBManagerObj = null;
        private string ssoId = null;
        private List<MostUsedCache> MostUsedDevice = null;

        // Delay timer which waits while all device details fetched into WCP plugin from SmartThings server
        // This delay timer wait upto 70 seconds.
        // Update this delay timer,according to SmartThings Plugin Loading
        const int _STPluginLoadWait = 70000;
        static SystemTimers.Timer DeviceLoadingtimer;
        /// <summary>
        /// One-shot timer that delays framework start-up; each StartPreviewInitTimer call creates a
        /// new one and replaces this reference.
        /// </summary>
        static SystemTimers.Timer STPluginInittimer;
        static SystemTimers.Timer STDeviceLoadingtimer;

        public static DeviceManager GetDeviceManager { get { if (DeviceManagerObj == null) { DeviceManagerObj = new DeviceManager(); } return DeviceManagerObj; } }
        /// <summary>
        /// Filled by DeviceAddedEvent and ModeAddedEvent, scanned by the vconf callback to find the
        /// entry whose count changed, and emptied by HandleSsoSinginStatus.
        /// </summary>
        private List<IDevice> DeviceList = new List<IDevice>();
        private List<IMode> ModeList = new List<IMode>();
        /// <summary>
        /// Maps a device or mode id to its icon URL; entries are written by UpdateDeviceIcon and
        /// UpdateModeIcon and survive sign-out, since HandleSsoSinginStatus clears only the two
        /// lists.
        /// </summary>
        private Dictionary<string, string> deviceIcons = new Dictionary<string, string>();
        private Dictionary<string, string> modeIcons = new Dictionary<string, string>();
        private DeviceManager()
        {
            // Binds to the process-wide MostUsedManager singleton so this class and the UI share
            // one model.
            registeredDeviceManager = Singleton<Tizen.Tv.App.CoBA.Components.SmartThingsPreview.MostUsedManager>.GetInstance();
        }
        public void PrintAllMostusedDeviceInfo()
        {
            PreviewLogger.Entry();
            // MostUsedDevice must be non-null by this point, because its Count is read without a
            // check.
            PreviewLogger.Info($"Total Device in Account: {ssoId}, Most Used DB : {MostUsedDevice.Count}");
            foreach (MostUsedCache value in MostUsedDevice)
            {
                PreviewLogger.Info($"device Info: Location: {value.LocationId},Device id: {value.MemberId}, Used Count: {value.UsedCount} ,Type : {value.Type}");
            }
            PreviewLogger.Exit();
        }
        /// <summary>
        /// The order matters: the database manager is set up before the vconf subscription because
        /// OnVconfCallBack uses MostUsedDBManagerObj, and loading starts last.
        /// </summary>
        public void InitDeviceManager()
        {
            PreviewLogger.Entry();

            // Init Mostused DB manager
            MostUsedDBManagerObj = MostUsedDBManager.GetDBManager;
            MostUsedDBManagerObj.InitMostUsedDBManagerManager();

            // A nonzero result is only logged and initialisation carries on, so in that case
            // most-used changes made through vconf are not observed.
            if (Vconf.NotifyKeyChanged("db/digitalbutler/most_used", OnVconfCallBack, IntPtr.Zero) !=0)
            {
                PreviewLogger.Error("NotifyKeyChanged failed");
            }

            // Load current status, and supplied to QT UI
            StartLoading();
            PreviewLogger.Exit();
        }
        public void DeInitDeviceManager()
        {
            Tizen.TV.SmartThingsPreview.FrwkInterfaceManager.FrwkManager.Instance.DeInitFrwkManager();
        }
        /// <summary>
        /// The handler ignores node and userData and reads the key value itself. An empty value
        /// skips straight to the final list refresh; otherwise the current SSO login id is stored
        /// in Globals.currentLoginId and used as the account for every database call below.
        /// </summary>
        public void OnVconfCallBack(IntPtr node, IntPtr userData)
        {
            string vconfStr = Vconf.GetString("db/digitalbutler/most_used");
            PreviewLogger.Info("Vconf value is: " + vconfStr);
            if (!string.IsNullOrEmpty(vconfStr))
            {
                string loginId1 = SsoManager.GetLoginIDFromSSO();
                Globals.currentLoginId = loginId1;
                PreviewLogger.Info("sso id is :- " + loginId1);
                // Malformed JSON throws from here and is not caught in this method, so the final
                // OnDeviceListUpdate is skipped in that case.
                VconfData obj = JsonConvert.DeserializeObject<VconfData>(vconfStr);
                if (obj != null)
                {
                    // ClearCache is a marker value, not a real member id: it is treated as
                    // sign-out, passing false to HandleSsoSinginStatus, which empties the lists
                    // and informs the UI before the database and its journal file are removed.
                    if (obj.member_id == "ClearCache")
                    {
                        PreviewLogger.Info("Clear Cache from UI App");
                        HandleSsoSinginStatus(false, loginId1);
                        PreviewLogger.Info("need to reset data");
                        // logout case, now remove the DB

                        // delete db files
                        MostUsedDBManagerObj.RemoveDBFile(Globals.dbPath);
                        MostUsedDBManagerObj.RemoveDBFile(Globals.dbJournalPath);
                    }
                    else
                    {
                        PreviewLogger.Info("used_type : " + obj.used_type + ", member_id : " + obj.member_id + ", location_id : " + obj.location_id);
                        // The increment happens before the lookup, so the GetAccountUsedCount call
                        // below sees the new value; for example, a stored count of 2 becomes 3 and
                        // ProcessDeviceFound receives 3.
                        MostUsedDBManagerObj.IncreaseMostUsedCount(loginId1, obj.location_id, obj.member_id, obj.used_type);

                        // Update UI model if device or scene or room is shown into Most Used
                        if (obj.used_type == DataType.Device.ToString())
                        {
                            PreviewLogger.Info("device");
                            foreach (var device in DeviceList)
                            {
                                if (obj.member_id == device.Id)
                                {
                                    int UsedCount = MostUsedDBManagerObj.GetAccountUsedCount(loginId1, device.Id);
                                    PreviewLogger.Info($"Device Id : {device.Id} , device name: {device.Name},  Count : {UsedCount}");
                                    if (UsedCount > 0)
                                    {
                                        // Got one used count, directly update Most used Model
                                        ProcessDeviceFound(device, UsedCount);
                                    }
                                    // Stops at the first device whose id matches, so at most one
                                    // entry is refreshed.
                                    break;
                                }
                            }
                        }
                        else if (obj.used_type == DataType.Mode.ToString())
                        {
                            // Update UI model if scene is shown into Most Used
                            if (modeIcons.IsNullOrEmpty() || modeIcons.Count == 0)
                            {
                                PreviewLogger.Info(" modeIcons Dict is empty, fetch icons.");
                                FrwkManager.Instance.GetModeIcons();
                            }
                            PreviewLogger.Info("scene");
                            // Unlike the device loop there is no break, so every ModeList entry
                            // with this id is refreshed.
                            foreach (var mode in ModeList)
                            {
                                if (obj.member_id == mode.Id)
                                {
                                    //Get Used Count
                                    int UsedCount = MostUsedDBManagerObj.GetAccountUsedCount(loginId1, mode.Id);
                                    string iconId = GetIconId(mode);
                                    PreviewLogger.Info($"mode Id : {mode.Id} ,mode name :  {mode.Name},   iconId  {iconId}, Count : {UsedCount}");
                                    if (UsedCount > 0)
                                    {
                                        // Got one used count, directly update Most used Model
                                        ProcessModeFound(mode, UsedCount, iconId);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // The UI list is refreshed on every path through the handler, including an empty vconf
            // value and an unmatched id.
            registeredDeviceManager.OnDeviceListUpdate();
            PreviewLogger.Exit();
        }
        /// <summary>
        /// Hands timer creation to FSParallelThread.Task; the delegate's null return is the task
        /// result.
        /// </summary>
        private void StartLoading()
        {
            PreviewLogger.Info("Starting Timer for Load");

            FSParallelThread.Task(o =>
            {
                StartPreviewInitTimer();
                return null;
            }, null, false, 5000);
        }

        /// <summary>
        /// With AutoReset false the timer fires once, after _STPluginLoadWait milliseconds; Elapsed
        /// is raised on a thread-pool thread, so the framework manager is initialised off the
        /// caller's thread.
        /// </summary>
        private void StartPreviewInitTimer()
        {
            PreviewLogger.Info("start Loading init timer");

            STPluginInittimer = new SystemTimers.Timer();
            STPluginInittimer.Interval = _STPluginLoadWait;
            STPluginInittimer.Elapsed += OnPreviewInitTimerTimeout;
            STPluginInittimer.AutoReset = false;
            STPluginInittimer.Enabled = true;
        }
        /// <summary>
        /// InitFrwkManager is reached only through this timeout in this class.
        /// </summary>
        private void OnPreviewInitTimerTimeout(global::System.Object source, SystemTimers.ElapsedEventArgs e)
        {
            PreviewLogger.Info("start device loading now");
            InitFrameworkManager();

        }
        private void InitFrameworkManager()
        {
            FrwkManager.Instance.InitFrwkManager();
        }

        // This is blocking call, call only while Frame-work callbacks
        public string GetRoomName(string devId)
        {
            IRoom room;
            if (FrwkManager.Instance.GetDeviceRoom(devId, out room))
            {
                PreviewLogger.Info("Room Name : " + room.Name);
                return room.Name;
            }
            else
            {
                PreviewLogger.Info("Not Able to find Room Name use default");
                return "";
            }

        }
        /// <summary>
        /// Camera devices are only logged, and types other than Camera and Default are ignored.
        /// Default devices are added to the UI with their room looked up by id, and their cloud
        /// state is cast by value to the UI enum. An icon request is then built from device.Icon,
        /// so device.Icon must be non-null for Default devices.
        /// </summary>
        public void ProcessDeviceFound(IDevice device, int useCount)
        {
            PreviewLogger.Entry();
            if (device.DeviceType == DeviceTypes.Camera)
            {
                PreviewLogger.Info("DB: Device type is Camera");
            }
            else if (device.DeviceType == DeviceTypes.Default)
            {
                PreviewLogger.Info("DB: Device type is Default");

                registeredDeviceManager.AddSTDevice(GetRoomName(device.Id), device.Id,
                    device.Name, device.IconUrl, (global::SmartThingsPreview.Enum.DeviceCloudState)device.CloudState, device.StateText, device.ControlType, device.SubDeviceType, useCount, device.ActiveState, device.RunningState);
                IconInfo iconInfo = new IconInfo()
                {
                    DeviceId = device.Id,
                    Icons = new Icons()
                    {
                        IconKey = device.Icon.Key,
                        AnimationIcon = device.Icon.AnimationUrl,
                        LastUpdateDate = device.Icon.LastUpdateDate
                    }
                };
                PreviewLogger.Info("Updating for icon issue");
                FrwkManager.Instance.GetDeviceIcons(iconInfo);
            }
            PreviewLogger.Exit();
        }

        /// <summary>
        /// Adds a scene using the icon id that the caller already extracted with GetIconId.
        /// </summary>
        public void ProcessModeFound(IMode mode, int useCount,string iconId)
        {
            PreviewLogger.Entry();
            registeredDeviceManager.AddSTScene(mode.Id, mode.Name, useCount, iconId);
            PreviewLogger.Exit();
        }
        /// <summary>
        /// The count is looked up by id alone, unlike the vconf path, which uses the login id;
        /// devices with a zero count are only logged.
        /// </summary>
        public void DeviceUpdatedEvent(IDevice device)
        {
            PreviewLogger.Entry();
            PreviewLogger.Info($"Added Device: [id: {device.Id}, name: {device.Name} , type: {device.DeviceType}");
            // Check whether the device is present in Most Used DB
            int UsedCount = MostUsedDBManagerObj.GetUsedCount(device.Id);
            PreviewLogger.Info($"Device Id : {device.Id} , Count : {UsedCount}");
            if (UsedCount > 0)
            {
                // Got one used count, directly update Most used Model
                UpdateDevice(device, UsedCount);
            }
            else
            {
                PreviewLogger.Info("Not in Most Used DB");
            }
            PreviewLogger.Exit();
        }
        /// <summary>
        /// Applies the same type filter as ProcessDeviceFound but calls UpdateSTDevice, which
        /// receives no icon URL, and requests no icon.
        /// </summary>
        public void UpdateDevice(IDevice device, int useCount)
        {
            PreviewLogger.Entry();
            if (device.DeviceType == DeviceTypes.Camera)
            {
                PreviewLogger.Info("DB: Device type is Camera");
            }
            else if (device.DeviceType == DeviceTypes.Default)
            {
                PreviewLogger.Info("DB: Device type is Default");
                PreviewLogger.Info("UPDATE_DEVICE " + device.Id + ", Name " + device.Name + " ,STATE_TEXT " + device.StateText);
                registeredDeviceManager.UpdateSTDevice(GetRoomName(device.Id), device.Id,
                    device.Name, (global::SmartThingsPreview.Enum.DeviceCloudState)device.CloudState, device.StateText, device.ControlType, device.SubDeviceType, useCount, device.ActiveState,device.RunningState);
            }
            PreviewLogger.Exit();
        }

        public void UpdateMode(IMode mode, int useCount,string iconId)
        {
            // Only id, name and count reach the UI model.
            registeredDeviceManager.UpdateSTScene(mode.Id, mode.Name, useCount);
        }
        /// <summary>
        /// Reads the count by id and refreshes the scene only when the count is above zero.
        /// </summary>
        public void ModeUpdatedEvent(IMode mode)
        {
            PreviewLogger.Entry();
            PreviewLogger.Info("Added Device: [id: " + mode.Id + ", name: " + mode.Name);
            // Check whether the device is present in Most Used DB
            int UsedCount = MostUsedDBManagerObj.GetUsedCount(mode.Id);
            string iconId = GetIconId(mode);
            PreviewLogger.Info($"Device Id : {mode.Id} ,iconId  {iconId}, Count : {UsedCount}");
            if (UsedCount > 0)
            {
                // Got one used count, directly update Most used Model
                UpdateMode(mode, UsedCount,iconId);
            }
            else
            {
                PreviewLogger.Info("Not in Most Used DB");
            }
            PreviewLogger.Exit();
        }
        /// <summary>
        /// The mode is appended to ModeList before the count check, so later vconf increments can
        /// find it even if its count is zero now; List.Add does not reject duplicates, so a
        /// repeated event adds a second entry.
        /// </summary>
        public void ModeAddedEvent(IMode mode)
        {
            PreviewLogger.Entry();
            PreviewLogger.Info("Added Device: [id: " + mode.Id + ", name: " + mode.Name);
            // Check whether the device is present in Most Used DB
            int UsedCount = MostUsedDBManagerObj.GetUsedCount(mode.Id);
            string iconId = GetIconId(mode);
            PreviewLogger.Info($"Device Id : {mode.Id} ,iconId  {iconId}, Count : {UsedCount}");
            ModeList.Add(mode);
            if (UsedCount > 0)
            {
                // Got one used count, directly update Most used Model
                ProcessModeFound(mode, UsedCount, iconId);
            }
            else
            {
                PreviewLogger.Info("Not in Most Used DB");
            }
            PreviewLogger.Exit();
        }
        /// <summary>
        /// The device is appended to DeviceList whatever its count, so a first use reported through
        /// vconf can later add it to the UI; a repeated event adds a duplicate entry.
        /// </summary>
        public void DeviceAddedEvent(IDevice device)
        {
            PreviewLogger.Entry();
            PreviewLogger.Info($"Added Device: [id: {device.Id}, name: {device.Name} , type: {device.DeviceType}");
            // Check whether the device is present in Most Used DB
            int UsedCount = MostUsedDBManagerObj.GetUsedCount(device.Id);
            PreviewLogger.Info($"Device Id : {device.Id} ,  Device name : {device.Name}, Control type : {device.ControlType},  Count : {UsedCount}");
            DeviceList.Add(device);
            if (UsedCount > 0)
            {
                // Got one used count, directly update Most used Model
                ProcessDeviceFound(device, UsedCount);
            }
            else
            {
                PreviewLogger.Info("Not in Most Used DB");
            }
            PreviewLogger.Exit();
        }
        /// <summary>
        /// The registered entry is removed and the UI list is refreshed.
        /// </summary>
        public void DeviceRemoveEvent(string deviceid)
        {
            PreviewLogger.Entry();
            PreviewLogger.Info("Removed Device: [id: " + deviceid);
            registeredDeviceManager.RemoveRegisteredDevice(deviceid);
            registeredDeviceManager.OnDeviceListUpdate();
            PreviewLogger.Exit();
        }
        /// <summary>
        /// Modes are removed through the same RemoveRegisteredDevice call as devices, then the UI
        /// list is refreshed.
        /// </summary>
        public void ModeRemoveEvent(string modeid)
        {
            PreviewLogger.Entry();
            PreviewLogger.Info("Removed Mode: [id: " + modeid);
            registeredDeviceManager.RemoveRegisteredDevice(modeid);
            registeredDeviceManager.OnDeviceListUpdate();
            PreviewLogger.Exit();
        }

        /// <summary>
        /// For modes the UI is always told the result, success or not, while the count rises only
        /// on success; for example, a Mode with result false updates the scene result but leaves
        /// the database unchanged.
        /// </summary>
        public void MainActionResult(string loginId, string id, string locationId, bool result, DataType type)
        {
            // Communication with API/device will be in separate thread, once the main action is a success only we update the cache count
            PreviewLogger.Entry();
            PreviewLogger.Info($"Main Action Result Id : {id} , Result {result} , Type {type}");
            if (type == DataType.Mode)
            {
                registeredDeviceManager.UpdateSceneResult(id, result);
            }
            if (result)
            {
                MostUsedDBManagerObj.IncreaseMostUsedCount(loginId, locationId, id, type.ToString());
            }
            else
            {
                PreviewLogger.Info("Main Action failed on id: " + id);
            }
            PreviewLogger.Exit();
        }
        // Plugin API call, needs to be done in a seperate worker thread
        public async Task<bool> DeviceMainActionRequestAsync(string devId)
        {
            // Awaits the framework manager's request and passes its boolean result through
            // unchanged.
            return await FrwkManager.Instance.DeviceMainActionRequestAsync(devId);

        }

        public async Task<bool> AutomationMainActionRequestAsync(string modeId)
        {
            return await FrwkManager.Instance.AutomationMainActionRequestAsync(modeId);
        }
        /// <summary>
        /// The event value is not examined; any controller event triggers a full list refresh.
        /// </summary>
        public void ProcessControllerEvent(global::SmartThingsPreview.Enum.EventType controllerEvent)
        {
            registeredDeviceManager.OnDeviceListUpdate();
        }
        /// <summary>
        /// The event value is not examined; any update event triggers a state refresh.
        /// </summary>
        public void ProcessUpdateEvent(global::SmartThingsPreview.Enum.EventType controllerEvent)
        {
            registeredDeviceManager.OnDeviceStateUpdate();
        }
        /// <summary>
        /// Parses mode.JsonData and reads meta.icon. If the JSON cannot be parsed or has no meta
        /// object, the exception is caught, logged together with the serialized mode, and the fixed
        /// fallback "201" is returned. If meta exists but has no icon, Value returns null instead
        /// of the fallback.
        /// </summary>
        private string GetIconId(IMode mode)
        {
            try
            {
                JObject jsonData = JObject.Parse(mode.JsonData);
                return jsonData["meta"].Value<string>("icon");
            }
            catch (Exception ex)
            {
                PreviewLogger.Error("mode not contains icon info.");
                PreviewLogger.Error("message : " + ex.Message);
                PreviewLogger.Error("json : " + mode.JsonData);
                PreviewLogger.Error("mode : " + JsonConvert.SerializeObject(mode));
            }
            return "201";
        }
        /// <summary>
        /// bVal and account are passed to the UI model first; then both lists are cleared so that
        /// the next account's added events start from empty.
        /// </summary>
        public void HandleSsoSinginStatus(bool bVal, string account)
        {
            registeredDeviceManager.HandleSSOEvent(bVal, account);
            try
            {
                DeviceList.Clear();
                ModeList.Clear();
            }
            catch (Exception ex)
            {
                PreviewLogger.Error("Exeption caught " + ex.Message);
            }
        }
        public void UpdateDeviceIcon(string deviceId, string iconUrl)
        {
            PreviewLogger.Info("deviceId is " + deviceId + " and iconUrl is " + iconUrl);
            // The indexer inserts a new id or overwrites an existing one, so a repeated update
            // keeps only the latest URL.
            deviceIcons[deviceId] = iconUrl;
        }
        /// <summary>
        /// Has the same effect as UpdateDeviceIcon, with an explicit branch that logs when an id is
        /// added for the first time.
        /// </summary>
        public void UpdateModeIcon(string modeId, string iconUrl)
        {
            PreviewLogger.Info("modeId is " + modeId + " and iconUrl is " + iconUrl);
            if (modeIcons.ContainsKey(modeId))
            {
                modeIcons[modeId] = iconUrl;
            }
            else
            {
                modeIcons.Add(modeId, iconUrl);
                PreviewLogger.Info("mode absent, hence adding it into dictionary");
            }
        }
        /// <summary>
        /// Returns an empty string when no icon has been cached for the id.
        /// </summary>
        public string GetDeviceIcon(string deviceId)
        {
            if (deviceIcons.ContainsKey(deviceId))
            {
                PreviewLogger.Info("icon present");
                return deviceIcons[deviceId];
            }
            return "";
        }
        /// <summary>
        /// Returns an empty string when no icon has been cached for the mode id.
        /// </summary>
        public string GetModeIcon(string modeId)
        {
            if (modeIcons.ContainsKey(modeId))
            {
                PreviewLogger.Info("icon present");
                return modeIcons[modeId];
            }
            return "";
        }
    }

}
