/*
 * Connects a SmartThings client to the preview UI. InitController creates the client and
 * subscribes to its service, device and mode notifications. The handlers copy those changes into
 * caches keyed by id and raise them again as controller events. GetDevicesfromFrwk fills the same
 * caches by walking locations, rooms and devices, then resolves icon files and announces that the
 * list is ready. Main-action requests look up a cached device or mode, run it through the client
 * and report the outcome through MainActionEvent. InitController must run before any call that
 * reads stClient, and Deinit detaches the handlers and drops the client.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Tizen.TV.GarvaVel;
using Tizen.Tv.App.CoBA.Components.SmartThingsPreview;
using Tizen.TV.Service.CoBA.Common;


namespace Tizen.TV.SmartThingsPreview.FrwkInterface
{
    // Inside the namespace: at the top of the file the name Device lost to the namespace Tizen.TV.Device.
    using Device = Tizen.TV.GarvaVel.IDevice;

    class FrameworkController
    {
        /// <summary>
        /// Created by InitController and set back to null by Deinit; methods that dereference it
        /// without a check throw NullReferenceException when called outside that window.
        /// </summary>
        private IClient stClient;

        /// <summary>
        /// Carries coarse status changes: service ready or not ready, list ready on boot, and list
        /// updated after icon work.
        /// </summary>
        public event ControllerEventHandler ControllerEvent;
        /// <summary>
        /// Each event here is raised synchronously on the thread that delivered the client
        /// notification or made the request, and ?.Invoke skips an event that has no subscribers.
        /// </summary>
        public event ControllerEventDeviceFoundHandler DeviceFoundEvent;
        public event ControllerEventDeviceUpdatedHandler DeviceUpdatedEvent;
        public event ControllerEventDeviceRemoveHandler DeviceRemoveEvent;
        public event ControllerEventModeFoundHandler ModeFoundEvent;
        public event ControllerEventModeUpdatedHandler ModeUpdatedEvent;
        public event ControllerEventModeRemoveHandler ModeRemoveEvent;
        public event ControllerEventMainActionHandler MainActionEvent;

        /// <summary>
        /// Root under which a device icon is addressed as root/icon key with slashes turned into
        /// underscores/resource folder/file name.
        /// </summary>
        private static readonly string deviceIconPath = "/opt/usr/home/owner/apps_rw/.shared/com.quavilor.tv.digitalbutler-app/data/res/device_icon_info";
        /// <summary>
        /// Root for mode icons; a mode icon is expected at root/scene name.png.
        /// </summary>
        private static readonly string modeIconPath = "/opt/usr/home/owner/apps_rw/.shared/com.quavilor.tv.digitalbutler-app/data/res/scene_icon_info";


        private bool deinitTouched = false;

        /// <summary>
        /// Lazily created singleton: the first caller creates the instance, and every later caller
        /// shares it and its caches.
        /// </summary>
        private static FrameworkController instance = null;
        public static FrameworkController GetInstance()
        {
            if (instance == null)
            {
                instance = new FrameworkController();
            }
            return instance;
        }

        /// <summary>
        /// Rooms keyed by room id, filled only by GetDevicesfromFrwk and read by GetRoomofDevice to
        /// resolve a device's room.
        /// </summary>
        private Dictionary<string, IRoom> roomDict = new Dictionary<string, IRoom>();

        /// <summary>
        /// Devices keyed by device id; the add, update and startup-walk paths insert entries,
        /// OnDeviceRemoved deletes them, and main actions and room lookups read them.
        /// </summary>
        private Dictionary<string, IDevice> deviceDict = new Dictionary<string, IDevice>();

        /// <summary>
        /// Modes keyed by mode id, maintained the same way as deviceDict and read by
        /// AutomationMainActionRequestAsync.
        /// </summary>
        private Dictionary<string, IMode> modeDict = new Dictionary<string, IMode>();

        /// <summary>
        /// Private so that instances come only from GetInstance.
        /// </summary>
        private FrameworkController()
        {
        }

        /// <summary>
        /// Only logs entry and exit; client creation and subscription happen in InitController.
        /// </summary>
        public void Init()
        {
            PreviewLogger.Entry();
            PreviewLogger.Exit();
        }
        public void InitController()
        {
            PreviewLogger.Entry();
            // The client is created for the SmartThings service type, which OnServiceStateChanged
            // checks notifications against.
            stClient = ClientFactory.Create("SmartThings Preview", ServiceTypes.SmartThings);
            // Handlers are attached right after creation so that notifications delivered
            // afterwards reach the caches.
            RegisterEventHandler();
            PreviewLogger.Exit();
        }

        public void DeInitController()
        {
            PreviewLogger.Entry();
            // Deinit does nothing when no client exists, so repeated calls have no further effect.
            Deinit();
            PreviewLogger.Exit();
        }

      

        #region event-callback

        /// <summary>
        /// Subscribes seven client notifications; UnregisterEventHandler detaches the same set, so
        /// the two lists must stay in step.
        /// </summary>
        private void RegisterEventHandler()
        {
            PreviewLogger.Info("Client Created " + "Register Callback");
            stClient.ServiceStateChanged += OnServiceStateChanged;
            stClient.DeviceAdded += OnDeviceAdded;
            stClient.DeviceUpdated += OnDeviceUpdated;
            stClient.DeviceRemoved += OnDeviceRemoved;
            stClient.ModeAdded += OnModeAdded;
            stClient.ModeUpdated += OnModeUpdated;
            stClient.ModeRemoved += OnModeRemoved;
        }

        private void OnServiceStateChanged(object sender, ServiceStateArgs args)
        {
            PreviewLogger.Info("OnServiceStateChanged => ServiceType:" + args.ServiceType + ", ServiceState:" + args.ServiceState);
            // Notifications for other service types are ignored; for SmartThings, any state other
            // than ServiceAvailable is reported as not ready.
            if (args.ServiceType == ServiceTypes.SmartThings)
            {
                if (args.ServiceState == ServiceStates.ServiceAvailable)
                {
                    PreviewLogger.Info("Service SmartThings is Available!! ");
                    ControllerEvent?.Invoke(this, new ControllerEventArgs() { EventType = global::SmartThingsPreview.Enum.EventType.ST_SERVICE_READY });
                }
                else
                {
                    PreviewLogger.Info("Service SmartThings is Unavailable!! ");
                    ControllerEvent?.Invoke(this, new ControllerEventArgs() { EventType = global::SmartThingsPreview.Enum.EventType.ST_SERVICE_NOT_READY });
                }
            }
        }

        private void OnDeviceAdded(object sender, DeviceAddedArgs args)
        {
            // Devices arriving here are cached and announced without the "[TV] " name filter that
            // the startup walk applies.
            List<Device> addedDevices = args.AddedDevices;
            PreviewLogger.Info($"[interface] added Count: [{addedDevices.Count}]");
            foreach (var device in addedDevices)
            {
                PreviewLogger.Info("[interface] added Device: [id: " + device.Id + ", name: " + device.Name);
                // An id that is already cached keeps its earlier object, since only
                // OnDeviceUpdated replaces entries; DeviceFoundEvent is raised either way.
                if (!deviceDict.ContainsKey(device.Id))
                {
                    deviceDict.Add(device.Id, device);
                }
                DeviceFoundEvent?.Invoke(this, new ControllerEventDeviceFound() { IDevice = device });
                // Icon metadata is copied out of the device so that GetDeviceIcons can derive the
                // file path; that call also raises DEVICE_LIST_UPDATE_EVENT for each device unless
                // it returns early.
                var icon = new IconInfo()
                {
                    DeviceId = device.Id,
                    Icons = new Icons()
                    {
                        IconKey = device.Icon.Key,
                        AnimationIcon = device.Icon.AnimationUrl,
                        LastUpdateDate = device.Icon.LastUpdateDate
                    }
                };
                GetDeviceIcons(icon);
            }
        }

        private void OnDeviceUpdated(object sender, DeviceUpdatedArgs args)
        {
            List<Device> updatedDevices = args.UpdatedDevices;
            PreviewLogger.Info($"[interface] updated Count: [{updatedDevices.Count}]");
            foreach (var device in updatedDevices)
            {
                PreviewLogger.Info("[interface] updated Device: [id: " + device.Id + ", name: " + device.Name);
                // An update for an unknown id is treated as an add, so the cache holds the latest
                // object whether or not the add was seen.
                if (deviceDict.ContainsKey(device.Id))
                {
                    deviceDict[device.Id] = device; //Update Existing
                    PreviewLogger.Info("Update Device in Map");
                }
                else
                {
                    PreviewLogger.Info("Device Not Present, some thing is wrong");
                    deviceDict.Add(device.Id, device);
                }
                DeviceUpdatedEvent?.Invoke(this, new ControllerEventDeviceUpdated() { IDevice = device });
                var icon = new IconInfo()
                {
                    DeviceId = device.Id,
                    Icons = new Icons()
                    {
                        IconKey = device.Icon.Key,
                        AnimationIcon = device.Icon.AnimationUrl,
                        LastUpdateDate = device.Icon.LastUpdateDate
                    }
                };
                GetDeviceIcons(icon);
            }

        }

        private void OnDeviceRemoved(object sender, DeviceRemovedArgs args)
        {
            PreviewLogger.Entry();
            List<string> removedDevices = args.RemovedDevices;
            PreviewLogger.Info($"[interface] Removed Count: [{removedDevices.Count}]");

            // Removals carry only ids; DeviceRemoveEvent is raised for every id, including ids
            // that were never cached.
            foreach (var device in removedDevices)
            {
                PreviewLogger.Info("[interface] Removed Device: [id: " + device);

                if (deviceDict.ContainsKey(device))
                {
                    deviceDict.Remove(device);
                    PreviewLogger.Info("Removing from Map");
                }

                DeviceRemoveEvent?.Invoke(this, new ControllerEventDeviceRemoved() { DeviceID = device });
            }
            PreviewLogger.Exit();
        }

        private void OnModeAdded(object sender, ModeAddedArgs args)
        {
            List<IMode> addedModes = args.AddedModes;
            PreviewLogger.Info($"[interface] added Count: [{addedModes.Count}]");
            foreach (var mode in addedModes)
            {
                PreviewLogger.Info("[interface] added Mode: [id: " + mode.Id + ", name: " + mode.Name);
                // As with devices, a mode id that is already known keeps its cached object.
                if (!modeDict.ContainsKey(mode.Id))
                {
                    modeDict.Add(mode.Id, mode);
                }
                ModeFoundEvent?.Invoke(this, new ControllerEventModeFound() { IMode = mode });
            }
        }

        private void OnModeUpdated(object sender, ModeUpdatedArgs args)
        {
            List<IMode> updatedModes = args.UpdatedModes;
            PreviewLogger.Info($"[interface] updated Count: [{updatedModes.Count}]");
            foreach (var mode in updatedModes)
            {
                PreviewLogger.Info("[interface] updated Mode: [id: " + mode.Id + ", name: " + mode.Name);
                // Unknown mode ids are inserted, in the same way as OnDeviceUpdated handles
                // devices.
                if (modeDict.ContainsKey(mode.Id))
                {
                    modeDict[mode.Id] = mode; //Update Existing
                    PreviewLogger.Info("Update Mode in Map");
                }
                else
                {
                    PreviewLogger.Info("Mode Not Present, some thing is wrong");
                    modeDict.Add(mode.Id, mode);
                }
                ModeUpdatedEvent?.Invoke(this, new ControllerEventModeUpdated() { IMode = mode });
            }

        }
        private void OnModeRemoved(object sender, ModeRemovedArgs args)
        {
            PreviewLogger.Entry();
            List<string> removedMode = args.RemovedModes;
            PreviewLogger.Info($"[interface]Mode Removed Count: [{removedMode.Count}]");

            // ModeRemoveEvent is raised for each id whether or not it was cached.
            foreach (var mode in removedMode)
            {
                PreviewLogger.Info("[interface] Removed Device: [id: " + mode);

                if (modeDict.ContainsKey(mode))
                {
                    modeDict.Remove(mode);
                    PreviewLogger.Info("Removing from Map");
                }
                ModeRemoveEvent?.Invoke(this, new ControllerEventModeRemoved() { ModeID = mode });

            }
            PreviewLogger.Exit();
        }

        #endregion event-callback

        /// <summary>
        /// The status flag is only logged. Sign-in and sign-out both empty all three caches, and
        /// nothing here refills them, so a later GetDevicesfromFrwk call or client notifications
        /// must repopulate them.
        /// </summary>
        public void HandleSsoSiginChange(bool bSinginStatus)
        {
            PreviewLogger.Info($"bSinginStatus {bSinginStatus}");
            try
            {
                PreviewLogger.Info("Clear Local List");
                deviceDict.Clear();
                modeDict.Clear();
                roomDict.Clear();
            }
            catch (Exception ex)
            {
                PreviewLogger.Error("Exception : " + ex.Message);
            }
        }

        /// <summary>
        /// Resolves in two steps: the device id gives a cached device, then that device's RoomId
        /// gives a cached room. Returns false with room null if either lookup misses.
        /// </summary>
        public bool GetRoombyDevid(string devId, out IRoom room)
        {
            IDevice devicetobeSent;

            if (deviceDict.TryGetValue(devId, out devicetobeSent))
            {
                return GetRoomofDevice(devicetobeSent.RoomId, out room);
            }



            PreviewLogger.Info("IDevice Not Found");
            room = null;

            return false;
        }

        /// <summary>
        /// On a miss TryGetValue leaves room null, so callers get false and null together.
        /// </summary>
        private bool GetRoomofDevice(string roomId, out IRoom room)
        {
            if (roomDict.TryGetValue(roomId, out room))
            {
                PreviewLogger.Info("Room Id " + roomId + " , Room Name " + room.Name);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Rebuilds the caches from the client's current account data and must follow
        /// InitController, because stClient is read before the try block; a failure fetching
        /// locations therefore reaches the caller.
        /// </summary>
        public void GetDevicesfromFrwk()
        {
            PreviewLogger.Entry();
            List<ILocation> locationList = stClient.Location.GetLocations();
            PreviewLogger.Info($"Total location in Accont-: {locationList.Count}");
            int locCount = 0;
            try
            {
                foreach (var location in locationList)
                {
                    PreviewLogger.Info("-------------------------------------------------------------------");
                    PreviewLogger.Info($"Location:{locCount} : {location}");
                    locCount++;
                    List<IMode> modeList = location.GetModes();
                    PreviewLogger.Info($"Total Mode in Location: {modeList.Count}");
                    foreach (var mode in modeList)
                    {
                        PreviewLogger.Info("#####");
                        // Existing cache entries are kept, but found events are still raised for
                        // each item, so subscribers may see the same id more than once.
                        if (!modeDict.ContainsKey(mode.Id))
                        {
                            modeDict.Add(mode.Id, mode);
                        }
                        ModeFoundEvent?.Invoke(this, new ControllerEventModeFound() { IMode = mode });
                        PreviewLogger.Info("#####");
                    }
                    List<IRoom> roomList = location.GetRooms();
                    PreviewLogger.Info($"Total Room in Location: {roomList.Count}");
                    // The Count checks only skip the loops for empty lists; rooms with no devices
                    // are still cached in roomDict.
                    if (roomList.Count > 0)
                    {
                        foreach (var room in roomList)
                        {
                            PreviewLogger.Info("-------------------------------------------------------------------");
                            PreviewLogger.Info($"Room Info: {room}");
                            if (!roomDict.ContainsKey(room.Id))
                            {
                                roomDict.Add(room.Id, room);
                            }

                            List<IDevice> deviceList = room.GetDevices();
                            PreviewLogger.Info($"Total Device in Room : {deviceList.Count}");
                            if (deviceList.Count > 0)
                            {
                                foreach (var device in deviceList)
                                {
                                    // Devices whose name contains "[TV] " are neither cached nor
                                    // announced. The match is case-sensitive and needs the
                                    // trailing space: "[TV] Living" is skipped, "[TV]Living" is
                                    // kept.
                                    if(!device.Name.Contains("[TV] ")) 
                                    {
                                        if (!deviceDict.ContainsKey(device.Id))
                                        {
                                            deviceDict.Add(device.Id, device);

                                        }
                                        PreviewLogger.Info("#####");
                                        DeviceFoundEvent?.Invoke(this, new ControllerEventDeviceFound() { IDevice = device });
                                        PreviewLogger.Info("#####");
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception e)
            {
                // An exception stops the walk at that point, but whatever was cached so far is
                // kept and the icon steps below still run.
                PreviewLogger.Error("Exception : " + e.Message);
            }

            // GetModeIcons is async void, so it returns at its first incomplete await and finishes
            // later; its mode icon updates may land after DEVICE_LIST_READY_ON_BOOT is raised.
            GetModeIcons();
            // Icons are resolved for every cached device, including devices cached by earlier
            // notifications, not only those found in this walk.
            foreach (var d in deviceDict)
            {
                var icon = new IconInfo()
                {
                    DeviceId = d.Value.Id,
                    Icons = new Icons()
                    {
                        IconKey = d.Value.Icon.Key,
                        AnimationIcon = d.Value.Icon.AnimationUrl,
                        LastUpdateDate = d.Value.Icon.LastUpdateDate
                    }
                };
                GetDeviceIcons(icon);
            }

            ControllerEvent?.Invoke(this, new ControllerEventArgs() { EventType = global::SmartThingsPreview.Enum.EventType.DEVICE_LIST_READY_ON_BOOT });
            PreviewLogger.Exit();
        }

        #region reqtoFrwk

        /// <summary>
        /// Returns null for unknown ids, which DeviceMainActionRequestAsync treats as failure.
        /// </summary>
        private Device GetControllableDeviceById(string deviceId)
        {

            if (deviceDict.ContainsKey(deviceId))
            {
                return deviceDict[deviceId];
            }

            return null;
        }

        /// <summary>
        /// Passes the Piper parameters to the client and returns its boolean result after logging
        /// it; here it is called only after a successful device main action.
        /// </summary>
        private bool SendPiperEvent(PiperParam piperParam)
        {
            var result = stClient.Service.Smartthings.SendPiperEvent(piperParam);
            PreviewLogger.Info($"[Piper][DeviceControl] result : {result}");
            return result;
        }

        /// <summary>
        /// Runs the device's main action and returns the client's success flag; an unknown id
        /// returns false without raising anything.
        /// </summary>
        public async Task<bool> DeviceMainActionRequestAsync(string deviceId)
        {
            PreviewLogger.Entry();
            var device = GetControllableDeviceById(deviceId);
            if (device != null)
            {
                var apiResult = await device.DoMainActionAsync();
                PreviewLogger.Info($"{device.NickName}({device.Id}) do main action. result : {apiResult.IsSuccess}");
                // Cameras and refrigerators take the notification path even when the action
                // failed, so subscribers still get a MainAction with Result false; other devices
                // that fail only log.
                if (apiResult.IsSuccess || device is ICamera || device is IRefrigerator)
                {
                    // The Piper DeviceControl event is sent only on success, tagged with the
                    // device id, its sub device type and the preview_device_card control path; its
                    // return value is logged, not checked.
                    if (apiResult.IsSuccess)
                    {
                        var metadata = new DeviceControlMetadata()
                        {
                            ControlPath = "preview_device_card",
                            DeviceId = device.Id,
                            DeviceType = device.SubDeviceType
                        };
                        var piperParam = new PiperParam()
                        {
                            Category = PiperCategory.TvSmartThingsApp,
                            Action = PiperAction.DeviceControl,
                            Description = "description - device control",
                            Metadata = metadata
                        };
                        var ret = SendPiperEvent(piperParam);
                        PreviewLogger.Info($"[Piper][Preset] result : {ret}");
                    }
                    // Raised before MainActionEvent, so subscribers see the list event first.
                    ControllerEvent?.Invoke(this, new ControllerEventArgs() { EventType = global::SmartThingsPreview.Enum.EventType.DEVICE_LIST_READY_ON_BOOT });
                    var mainAction = new MainAction()
                    {
                        Id = device.Id,
                        LocationId = device.LocationId,
                        Result = apiResult.IsSuccess,
                        Type = DataType.Device
                    };
                    MainActionEvent?.Invoke(this, new ControllerEventMainAction(mainAction));
                }
                else
                {
                    PreviewLogger.Info("Failed to do Main Action");
                }
                return apiResult.IsSuccess;
            }
            return false;
        }

        /// <summary>
        /// Looks up a mode by id and returns null for unknown ids.
        /// </summary>
        private IMode GetAutomationById(string modeId)
        {

            if (modeDict.ContainsKey(modeId))
            {
                return modeDict[modeId];
            }
            return null;
        }

        /// <summary>
        /// Executes a cached mode. Unlike the device path, MainActionEvent is raised for success
        /// and failure alike, with Type Mode; an unknown id returns false with no event.
        /// </summary>
        public async Task<bool> AutomationMainActionRequestAsync(string automationId)
        {
            PreviewLogger.Entry();
            var automation = GetAutomationById(automationId);
            if (automation != null)
            {
                var apiResult = await automation.ExecuteAsync();
                PreviewLogger.Error($"main Action on Mode : {automation.Id} result : {apiResult.IsSuccess}");
                var mainAction = new MainAction()
                {
                    Id = automation.Id,
                    LocationId = automation.LocationId,
                    Result = apiResult.IsSuccess,
                    Type = DataType.Mode
                };
                MainActionEvent?.Invoke(this, new ControllerEventMainAction(mainAction));
                return apiResult.IsSuccess;
            }
            PreviewLogger.Error("Controllable automation is not found.");
            return false;
        }
        #endregion reqtoFrwk

        /// <summary>
        /// Derives a device's icon file path and pushes it to both managers; exceptions are logged
        /// and swallowed.
        /// </summary>
        public void GetDeviceIcons(IconInfo icon)
        {
            PreviewLogger.Entry();

            try
            {
                // Path pieces are rewritten on the clone, and afterwards the caller's icon is read
                // only for DeviceId.
                var result = (IconInfo)icon.Clone();

                // Slashes in the key become underscores so that the key forms one directory name;
                // for example, lamp/on becomes lamp_on.
                result.Icons.IconKey = result.Icons.IconKey.Replace('/', '_');

                // Takes the second-to-last path segment of the animation URL as the folder, so a
                // URL ending in /res/v3/anim.json gives v3. A value with no slash gives index -1
                // and throws, which the catch logs.
                var resourceFolderName = result.Icons.AnimationIcon.Split('/')[result.Icons.AnimationIcon.Split('/').Length - 2];
                // The folder is empty when the URL has an empty segment before its last one, such
                // as two adjacent slashes; the method then returns without raising
                // DEVICE_LIST_UPDATE_EVENT.
                if (resourceFolderName.IsNullOrEmpty())
                {
                    PreviewLogger.Info("resourceFolderName : is Empty");
                    return;
                }
                else
                {
                    PreviewLogger.Info("resourceFolderName : " + resourceFolderName);

                }

                var directory = deviceIconPath + "/" + result.Icons.IconKey + "/" + resourceFolderName;
                if (directory.IsNullOrEmpty())
                {
                    PreviewLogger.Info("directory : is Empty");
                    return;
                }
                else
                {
                    PreviewLogger.Info("directory value : " + directory);
                }

                var lastModified = result.Icons.LastUpdateDate;
                // The URL must parse as an absolute Uri, or the constructor throws into the catch;
                // a file named anim.png comes back as anim.png.json.
                var fileName = GetFileNameFromUrl(result.Icons.AnimationIcon);

                if (fileName.IsNullOrEmpty())
                {
                    PreviewLogger.Info("fileName : is Empty");
                    return;
                }

                var absFilePath = directory + "/" + fileName;
                PreviewLogger.Info("file path value : " + absFilePath + " " + fileName);

                // Both managers receive the device id and the same absolute path; unlike mode
                // icons, the file's existence is not checked here.
                MostUsedManager.GetInstance().UpdateDeviceIcon(icon.DeviceId, absFilePath);
                Tizen.TV.SmartThingsPreview.DeviceManager.DeviceManager.GetDeviceManager.UpdateDeviceIcon(icon.DeviceId, absFilePath);
            }
            catch (Exception e)
            {
                PreviewLogger.Error("Message = " + e.Message + " StackTrace = " + e.StackTrace);
            }

            // Reached after success or after a caught exception, but not after the early returns
            // above.
            ControllerEvent?.Invoke(this, new ControllerEventArgs() { EventType = global::SmartThingsPreview.Enum.EventType.DEVICE_LIST_UPDATE_EVENT });

            PreviewLogger.Exit();
        }

        /// <summary>
        /// Declared async void, so callers cannot await it; the broad catch below handles client,
        /// parsing and deserialization errors alike.
        /// </summary>
        public async void GetModeIcons()
        {
            PreviewLogger.Entry();
            try
            {
                var result = await stClient.Service.Smartthings.GetSceneIconsInfoAsync();
                var iconInfoJsonString = result.IconInfoJson;
                if (string.IsNullOrEmpty(iconInfoJsonString))
                {
                    PreviewLogger.Error("icon info json is null or empty.");
                    return;
                }

                PreviewLogger.Info("Icon from server : " + iconInfoJsonString);

                var jsonObj = JObject.Parse(iconInfoJsonString);
                // The payload must be a JSON object with an items key; if the key is missing, the
                // method returns before raising the update event.
                var items = jsonObj["items"];
                if (items == null)
                {
                    PreviewLogger.Error("icon info json doesn't contain valid icon infomations.");
                    return;
                }

                var lstSceneIcons = JsonConvert.DeserializeObject<List<AutomationIcon>>(items.ToString());
                if (!lstSceneIcons.IsNullOrEmpty())
                {
                    foreach (var sceneIcon in lstSceneIcons)
                    {
                        PreviewLogger.Info($"Icon from server : {sceneIcon}");
                        // Each item is serialized back to JSON and parsed again so that iconId and
                        // name can be read by key; if either key is absent, ToString on the null
                        // token throws and the catch ends the whole loop.
                        JObject joParent = JObject.Parse(JsonConvert.SerializeObject(sceneIcon));
                        string iconId = joParent["iconId"].ToString();
                        PreviewLogger.Info("iconId is : " + iconId);
                        string smartThingSceneId = joParent["name"].ToString();
                        PreviewLogger.Info("name is : " + smartThingSceneId);

                        var directory = modeIconPath + "/" + smartThingSceneId;
                        PreviewLogger.Info("file path value : " + directory);
                        // A mode is skipped unless root/name.png exists; the managers then receive
                        // the path without the .png extension.
                        if (string.IsNullOrEmpty(directory) || !File.Exists(directory + ".png"))
                        {
                            PreviewLogger.Info("Path is Null or file doesnot exist");
                            continue;
                        }

                        PreviewLogger.Info("file path value : " + directory);

                        MostUsedManager.GetInstance().UpdateSTScene(iconId, directory);

                        Tizen.TV.SmartThingsPreview.DeviceManager.DeviceManager.GetDeviceManager.UpdateModeIcon(iconId, directory);
                    }
                }
            }

            catch (Exception e)
            {
                PreviewLogger.Error("Exception : " + e.Message);
            }

            // Raised once after the loop or after a caught exception, but not after the early
            // returns for empty JSON or missing items.
            ControllerEvent?.Invoke(this, new ControllerEventArgs() { EventType = global::SmartThingsPreview.Enum.EventType.DEVICE_LIST_UPDATE_EVENT });
            PreviewLogger.Exit();
        }

        /// <summary>
        /// Returns the last path segment of an absolute URL. When isDevice is true, a name whose
        /// extension is not .json (ignoring case) gets .json appended: icon.png becomes
        /// icon.png.json, anim.JSON stays unchanged, and a name with no extension becomes
        /// name.json.
        /// </summary>
        public static string GetFileNameFromUrl(string url, bool isDevice = true)
        {
            var fileName = Path.GetFileName(new Uri(url).LocalPath);
            if (isDevice && GetExtension(fileName) != null && !GetExtension(fileName).ToLowerInvariant().Equals(".json"))
            {
                fileName += ".json";
            }
            return fileName;
        }

        private static string GetExtension(string file)
        {
            return Path.GetExtension(file);
        }

        #region deinit

        /// <summary>
        /// Detaches the seven handlers that RegisterEventHandler attached; it dereferences
        /// stClient, so Deinit calls it only while a client exists.
        /// </summary>
        private void UnregisterEventHandler()
        {
            PreviewLogger.Entry();
            stClient.ServiceStateChanged -= OnServiceStateChanged;
            stClient.DeviceAdded -= OnDeviceAdded;
            stClient.DeviceUpdated -= OnDeviceUpdated;
            stClient.DeviceRemoved -= OnDeviceRemoved;
            stClient.ModeAdded -= OnModeAdded;
            stClient.ModeUpdated -= OnModeUpdated;
            stClient.ModeRemoved -= OnModeRemoved;
        }

        /// <summary>
        /// Unsubscribes before destroying the client so the handlers are detached before it goes
        /// away. Cached devices, modes and rooms are left in place, and InitController can create a
        /// fresh client afterwards.
        /// </summary>
        public void Deinit()
        {
            PreviewLogger.Entry();
            if (stClient != null)
            {
                UnregisterEventHandler();
                ClientFactory.Destroy(stClient);
                stClient = null;
                deinitTouched = true;

                PreviewLogger.Info("[interface] Deinit Done Successfully");
            }
        }
        #endregion deinit
    }
}
