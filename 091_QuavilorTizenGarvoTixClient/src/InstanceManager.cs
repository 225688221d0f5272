/*
 * Caches devices, groups, subgroups and scenes read from the native client library, and keeps
 * those caches current from native update callbacks. Each Get method consults its cache first and
 * calls the native getter when the cache is empty or lacks the id. The returned native handles go
 * to an AddUpdate method, which reads each field by key and merges it into the cached object or a
 * new one. Find methods return a new placeholder object instead of null when an id is absent.
 * Three lock objects guard the lists, and the event add accessors register native callbacks that
 * update the caches before raising the managed events.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Quavilor.Tizen.GarvoTix.Client
{
    /// <summary>
    /// Groups, subgroups and scenes are per-instance state. Devices live in a static list so that
    /// the static FindDevice and SubscribeChanged can reach them without an instance.
    /// </summary>
    internal class InstanceManager
    {
        /// <summary>
        /// Tag passed to every Tizen.Log call in this class.
        /// </summary>
        private const string LOG_TAG = "SC_CSAPI";

        /// <summary>
        /// Static, so every InstanceManager shares it. The constructor assigns a new list, so
        /// creating another instance drops the devices cached by earlier ones. Reads in FindDevice
        /// and the Count and Exists checks run without _deviceLockObject; only writes and the
        /// snapshot copy take it.
        /// </summary>
        private static List<Device> _devices;
        private List<Group> _groups;
        /// <summary>
        /// Guarded by _groupLockObject, the same lock as _groups; there is no separate subgroup
        /// lock.
        /// </summary>
        private List<Subgroup> _subgroups;
        private List<Scene> _scenes;

        /// <summary>
        /// Holding the delegate handed to native code in a field keeps it reachable while the
        /// native side may still call it. A collected delegate would leave native code calling a
        /// dead function pointer. Each add accessor overwrites the field with a fresh lambda.
        /// </summary>
        private static Interop.GarvoTixClient.DeviceDetailListUpdatedCallback _deviceDetailUpdatedCallback;
        private static Interop.GarvoTixClient.GroupListUpdatedCallback _groupListUpdatedCallback;
        private static Interop.GarvoTixClient.SceneListUpdatedCallback _sceneListUpdatedCallback;

        /// <summary>
        /// Backing handler lists for the internal events declared at the end of the class. The
        /// lambdas registered with native code raise these after updating the caches.
        /// </summary>
        private event EventHandler<DeviceInfoEventArgs> _deviceDetailUpdated;
        private event EventHandler<GroupInfoEventArgs> _groupListUpdated;
        private event EventHandler<SceneInfoEventArgs> _sceneListUpdated;

        /// <summary>
        /// One lock per cache. The group lock covers both _groups and _subgroups, and the scene
        /// lock covers _scenes.
        /// </summary>
        private object _groupLockObject = new object();
        private object _deviceLockObject = new object();
        private object _sceneLockObject = new object();

        /// <summary>
        /// Allocates all four lists. Because _devices is static, this also replaces the device list
        /// seen by any other instance.
        /// </summary>
        internal InstanceManager()
        {
            global::Tizen.Log.Info(LOG_TAG, "GarvoTixClient InstanceManager");
            _devices = new List<Device>();
            _groups = new List<Group>();
            _subgroups = new List<Subgroup>();
            _scenes = new List<Scene>();
        }

        /// <summary>
        /// The finalizer empties the caches through Clear. This includes the static device list, so
        /// finalising one instance clears devices for all instances that share it.
        /// </summary>
        ~InstanceManager()
        {
            Clear();
        }

        /// <summary>
        /// Empties the group, device and scene caches in that order. Each step takes and releases
        /// its own lock before the next step, so no two locks are held at once.
        /// </summary>
        internal void Clear()
        {
            RemoveAllGroups();
            RemoveAllDevices();
            RemoveAllScenes();
        }

        /// <summary>
        /// Fills the device cache from the native full device list on first use and returns a
        /// snapshot copy. An invalid-parameter result returns null, and any other native error
        /// throws. Exceptions are logged and rewrapped by GarvoTixClientError.GetException.
        /// </summary>
        internal IEnumerable<Device> GetDevices()
        {
            global::Tizen.Log.Info(LOG_TAG, "Get devices [" + _devices.Count + "]");
            try
            {
                // Any cached device counts as a loaded cache. If GetDevice or an update callback
                // has already added one device, this call skips the native list fetch and returns
                // only what is cached.
                if (_devices.Count <= 0)
                {
                    IntPtr deviceDetailHandle = IntPtr.Zero;
                    int deviceDetailSize = 0;
                    int ret = Interop.GarvoTixClient.GetDeviceDetailList(GarvoTixClientHandle.Instance.Handle, out deviceDetailHandle, out deviceDetailSize);

                    // Both invalid-parameter codes yield null rather than an exception, so callers
                    // must handle a null sequence as well as an empty one.
                    if (ret == GarvoTixClientError.InvalidParameter || ret == GarvoTixClientError.InvalidParameterNative)
                    {
                        global::Tizen.Log.Error(LOG_TAG, "Fail to get device list : " + ret);
                        return null;
                    }
                    else if (ret != GarvoTixClientError.None)
                    {
                        global::Tizen.Log.Error(LOG_TAG, "Fail to get device list : " + ret);
                        throw GarvoTixClientError.GetException(ret);
                    }

                    // A size of zero leaves the cache empty, so the next call asks native code
                    // again.
                    if (deviceDetailSize > 0)
                    {
                        string did = string.Empty;
                        // isArray is true because the handle points to deviceDetailSize detail
                        // pointers. The out id is discarded here; it is set only when exactly one
                        // detail is passed.
                        AddUpdateDeviceDetail(deviceDetailHandle, deviceDetailSize, out did, IntPtr.Zero, true);
                    }
                }

                lock (_deviceLockObject)
                {
                    // A copy is returned so callers can enumerate it while callbacks add or remove
                    // devices from the live list.
                    return new List<Device>(_devices);
                }
            }
            catch (Exception e)
            {
                global::Tizen.Log.Error(LOG_TAG, e.Message);
                // This also catches the exception thrown at the native-error branch above, so that
                // exception is passed through GetException a second time.
                throw GarvoTixClientError.GetException(e);
            }
        }

        /// <summary>
        /// Returns the cached device with this id, fetching its detail from native code on a cache
        /// miss. On invalid parameter it returns null. If the fetched detail has an empty id,
        /// nothing is cached and FindDevice returns a new placeholder Device.
        /// </summary>
        internal Device GetDevice(string deviceId)
        {
            global::Tizen.Log.Info(LOG_TAG, "Get Device :  " + deviceId);
            try
            {
                // The membership check reads the static list without the device lock.
                if (_devices.Exists(x => x.Id == deviceId) == false)
                {
                    IntPtr deviceDetailHandle = IntPtr.Zero;
                    int ret = Interop.GarvoTixClient.GetDeviceDetail(GarvoTixClientHandle.Instance.Handle, deviceId, out deviceDetailHandle);

                    if (ret == GarvoTixClientError.InvalidParameter || ret == GarvoTixClientError.InvalidParameterNative)
                    {
                        global::Tizen.Log.Error(LOG_TAG, "Fail to get device detail Invalid param");
                        return null;
                    }
                    else if (ret != GarvoTixClientError.None)
                    {
                        global::Tizen.Log.Error(LOG_TAG, "Fail to get device detail");
                        throw GarvoTixClientError.GetException(ret);
                    }

                    string did = string.Empty;
                    // With isArray false and a size of 1, the handle itself is treated as the
                    // single detail rather than as an array of pointers.
                    AddUpdateDeviceDetail(deviceDetailHandle, 1, out did, IntPtr.Zero, false);
                }

                return FindDevice(deviceId);
            }
            catch (Exception e)
            {
                global::Tizen.Log.Error(LOG_TAG, e.Message);
                throw GarvoTixClientError.GetException(e);
            }
        }

        /// <summary>
        /// Returns the cached device or a new Device that is not added to the list.
        /// AddUpdateDeviceDetail tells the two apart by comparing the returned Id with
        /// string.Empty. The search runs without _deviceLockObject, unlike FindGroup and FindScene,
        /// which lock.
        /// </summary>
        internal static Device FindDevice(string deviceId)
        {
            global::Tizen.Log.Info(LOG_TAG, "Find Device :  " + deviceId);
            Device device = _devices.Find(x => x.Id == deviceId);
            return device != null ? device : new Device();
        }

        /// <summary>
        /// Handler attached to each cached device's InstanceSubscribeChanged. It builds a Resource
        /// from the event, copying only the fields that are non-empty, and attaches it to the
        /// device with that id. If the id is not cached, FindDevice returns a placeholder, so the
        /// resource goes to an object outside the cache.
        /// </summary>
        private static void SubscribeChanged(object sender, InternalSubscribeEventArgs e)
        {
            global::Tizen.Log.Info(LOG_TAG, "SubscribeChanged");
            Device device = FindDevice(e.DeviceId);
            Resource resource = new Resource();
            if (!string.IsNullOrEmpty(e.ResUri))
                resource.Uri = e.ResUri;
            if (!string.IsNullOrEmpty(e.RcsRep))
                resource.Representation = e.RcsRep;
            if (!string.IsNullOrEmpty(e.RcsDataType))
                resource.DataType = e.RcsDataType;
            if (!string.IsNullOrEmpty(e.OcfErrorCode))
                resource.OCFErrorCode = e.OcfErrorCode;
            if (!string.IsNullOrEmpty(e.CallbackName))
                resource.PluginCallbackName = e.CallbackName;
            // Passes true as the third argument, whereas the initial resource URIs loaded in
            // AddUpdateDeviceDetail pass false.
            device.AddResource(resource, e.ResUri, true);
        }

        /// <summary>
        /// Appends under the device lock without first removing an entry with the same id.
        /// AddUpdateDeviceDetail calls it only after FindDevice found no cached device with that
        /// id; deviceId is used only for logging here.
        /// </summary>
        internal void AddDeviceList(Device device, string deviceId, bool isExist)
        {
            global::Tizen.Log.Info(LOG_TAG, "Add Device list :  " + deviceId);

            lock (_deviceLockObject)
            {
                _devices.Add(device);
            }
        }

        /// <summary>
        /// Merges one or more native device details into the static cache. With isArray true,
        /// deviceDetailHandle is read as an array of deviceDetailSize pointers; otherwise it is the
        /// single detail. Fields are read key by key, and the first native error throws, leaving
        /// any fields already written on an existing device in place. For example, a callback with
        /// size 3 copies three pointers and updates or adds up to three devices, leaving deviceId
        /// empty.
        /// </summary>
        internal void AddUpdateDeviceDetail(IntPtr deviceDetailHandle, int deviceDetailSize, out string deviceId, IntPtr userData, bool isArray)
        {
            global::Tizen.Log.Debug(LOG_TAG, "Add or Update device detail");
            // With isArray false, deviceDetailSize must be at least 1 because slot 0 is written; a
            // size of 0 would throw on that write.
            IntPtr[] temp = new IntPtr[deviceDetailSize];

            if (isArray)
            {
                global::Tizen.Log.Info(LOG_TAG, "device detail array");
                // Copies deviceDetailSize pointer-sized values from native memory, so the native
                // array must hold at least that many entries.
                Marshal.Copy(deviceDetailHandle, temp, 0, deviceDetailSize);
            }
            else
            {
                global::Tizen.Log.Info(LOG_TAG, "device detail handle");
                temp[0] = deviceDetailHandle;
            }

            // The out parameter is assigned before the loop so it has a value on every path. It
            // stays empty when several details or an empty id are passed.
            deviceId = string.Empty;
            int ret = 0;
            foreach (IntPtr deviceDetail in temp)
            {
                string did ;
                ret = Interop.GarvoTixClient.DeviceDetailGetString(deviceDetail, (int)DeviceDetailKeys.DEVICE_ID, out did);
                if (ret != GarvoTixClientError.None)
                {
                    global::Tizen.Log.Error(LOG_TAG, "Fail to get device id");
                    throw GarvoTixClientError.GetException(ret);
                }

                // Details with a null or empty device id are skipped entirely: nothing is read
                // from them and nothing is cached.
                if( !string.IsNullOrEmpty(did))
                {
                    // Only a single-detail update reports its id. With deviceDetailSize 2, both
                    // devices are merged, but the out id stays empty, so DeviceDetailUpdated
                    // raises its event with an empty DeviceId.
                    if (deviceDetailSize == 1)
                    {
                        deviceId = did;
                    }
                    bool isExist = false;

                    // An existing device is updated in place, so Device references already handed
                    // to callers see the new values without a fresh lookup.
                    Device device = FindDevice(did);
                    if (device.Id != string.Empty)
                    {
                        isExist = true;
                    }

                    device.Id = did;
                    global::Tizen.Log.Info(LOG_TAG, "[AddUpdateDeviceDetail] device id : " + did);

                    // Removing the handler before adding it leaves exactly one subscription per
                    // device, however often the device is refreshed. Without the removal, each
                    // update would add another copy and SubscribeChanged would run once per
                    // refresh.
                    device.InstanceSubscribeChanged -= new EventHandler<InternalSubscribeEventArgs>(SubscribeChanged);
                    device.InstanceSubscribeChanged += new EventHandler<InternalSubscribeEventArgs>(SubscribeChanged);

                    // The initialiser is overwritten by the out argument of the native call below.
                    int cloudDeviceState = (int)CloudDeviceState.Online;
                    int resourceCnt = 0;
                    ret = Interop.GarvoTixClient.DeviceDetailGetInt(deviceDetail, (int)DeviceDetailKeys.CLOUD_DEVICE_STATE, out cloudDeviceState);
                    if (ret != GarvoTixClientError.None)
                    {
                        global::Tizen.Log.Error(LOG_TAG, "Fail to get cloud device state");
                        throw GarvoTixClientError.GetException(ret);
                    }
                    // The native integer is cast straight to the enum without a range check.
                    device.CloudDeviceState = (CloudDeviceState)cloudDeviceState;

                    ret = Interop.GarvoTixClient.DeviceDetailGetInt(deviceDetail, (int)DeviceDetailKeys.RESOURCE_COUNT, out resourceCnt);
                    if (ret != GarvoTixClientError.None)
                    {
                        global::Tizen.Log.Error(LOG_TAG, "Fail to get cloud device resource count");
                        throw GarvoTixClientError.GetException(ret);
                    }
                    device.ResourceCount = resourceCnt;

                    string did_name;
                    ret = Interop.GarvoTixClient.DeviceDetailGetString(deviceDetail, (int)DeviceDetailKeys.DEVICE_NAME, out did_name);
                    if (ret != GarvoTixClientError.None)
                    {
                        global::Tizen.Log.Error(LOG_TAG, "Fail to get device name");
                        throw GarvoTixClientError.GetException(ret);
                    }
                    // For the scalar string fields below, only non-empty native values overwrite
                    // the cached ones. An empty value keeps whatever the device already had,
                    // unlike AddUpdateGroup, which assigns even empty strings.
                    if (!string.IsNullOrEmpty(did_name))
                    {
                        device.Name = did_name;
                    }

                    string did_nick;
                    ret = Interop.GarvoTixClient.DeviceDetailGetString(deviceDetail, (int)DeviceDetailKeys.DEVICE_NICK, out did_nick);
                    if (ret != GarvoTixClientError.None)
                    {
                        global::Tizen.Log.Error(LOG_TAG, "Fail to get device nick");
                        throw GarvoTixClientError.GetException(ret);
                    }
                    if (!string.IsNullOrEmpty(did_nick))
                    {
                        device.Nick = did_nick;
                    }

                    string did_prefix;
                    ret = Interop.GarvoTixClient.DeviceDetailGetString(deviceDetail, (int)DeviceDetailKeys.DEVICE_PREFIX, out did_prefix);
                    if (ret != GarvoTixClientError.None)
                    {
                        global::Tizen.Log.Error(LOG_TAG, "Fail to get device prefix");
                        throw GarvoTixClientError.GetException(ret);
                    }
                    if (!string.IsNullOrEmpty(did_prefix))
                    {
                        device.Prefix = did_prefix;
                    }

                    string did_color;
                    ret = Interop.GarvoTixClient.DeviceDetailGetString(deviceDetail, (int)DeviceDetailKeys.COLOR, out did_color);
                    if (ret != GarvoTixClientError.None)
                    {
                        global::Tizen.Log.Error(LOG_TAG, "Fail to get color");
                        throw GarvoTixClientError.GetException(ret);
                    }
                    if (!string.IsNullOrEmpty(did_color))
                    {
                        device.Color = did_color;
                    }

                    string did_locale;
                    ret = Interop.GarvoTixClient.DeviceDetailGetString(deviceDetail, (int)DeviceDetailKeys.LOCALE, out did_locale);
                    if (ret != GarvoTixClientError.None)
                    {
                        global::Tizen.Log.Error(LOG_TAG, "Fail to get locale");
                        throw GarvoTixClientError.GetException(ret);
                    }
                    if (!string.IsNullOrEmpty(did_locale))
                    {
                        device.Locale = did_locale;
                    }

                    string did_groupId;
                    ret = Interop.GarvoTixClient.DeviceDetailGetString(deviceDetail, (int)DeviceDetailKeys.GROUP_ID, out did_groupId);
                    if (ret != GarvoTixClientError.None)
                    {
                        global::Tizen.Log.Error(LOG_TAG, "Fail to get device group id");
                        throw GarvoTixClientError.GetException(ret);
                    }
                    if (!string.IsNullOrEmpty(did_groupId))
                    {
                        device.GroupId = did_groupId;
                    }

                    string did_firmwareVersion;
                    ret = Interop.GarvoTixClient.DeviceDetailGetString(deviceDetail, (int)DeviceDetailKeys.FIRMWARE_VERSION, out did_firmwareVersion);
                    if (ret != GarvoTixClientError.None)
                    {
                        global::Tizen.Log.Error(LOG_TAG, "Fail to get device firmware version");
                        throw GarvoTixClientError.GetException(ret);
                    }
                    if (!string.IsNullOrEmpty(did_firmwareVersion))
                    {
                        device.FirmwareVersion = did_firmwareVersion;
                    }

                    string did_manufactureName;
                    ret = Interop.GarvoTixClient.DeviceDetailGetString(deviceDetail, (int)DeviceDetailKeys.MANUFACTURER_NAME, out did_manufactureName);
                    if (ret != GarvoTixClientError.None)
                    {
                        global::Tizen.Log.Error(LOG_TAG, "Fail to get device manufacture name");
                        throw GarvoTixClientError.GetException(ret);
                    }
                    if (!string.IsNullOrEmpty(did_manufactureName))
                    {
                        device.ManufactureName = did_manufactureName;
                    }

                    string did_vendorId;
                    ret = Interop.GarvoTixClient.DeviceDetailGetString(deviceDetail, (int)DeviceDetailKeys.VENDOR_ID, out did_vendorId);
                    if (ret != GarvoTixClientError.None)
                    {
                        global::Tizen.Log.Error(LOG_TAG, "Fail to get device vendor id");
                        throw GarvoTixClientError.GetException(ret);
                    }
                    if (!string.IsNullOrEmpty(did_vendorId))
                    {
                        device.VendorId = did_vendorId;
                    }

                    string ui_metadata_version;
                    ret = Interop.GarvoTixClient.DeviceDetailGetString(deviceDetail, (int)DeviceDetailKeys.UI_METADATA_VERSION, out ui_metadata_version);
                    if (ret != GarvoTixClientError.None)
                    {
                        global::Tizen.Log.Error(LOG_TAG, "Fail to get device ui metadata version");
                        throw GarvoTixClientError.GetException(ret);
                    }
                    if (!string.IsNullOrEmpty(ui_metadata_version))
                    {
                        device.UIMetadataVersion = ui_metadata_version;
                    }

                    string[] did_types;
                    uint did_typesLength = 0;
                    IntPtr did_ptrTypes = IntPtr.Zero;
                    // Returns a native array of C string pointers and its length. Each pointer is
                    // copied out and converted with PtrToStringAnsi before being handed to the
                    // device.
                    ret = Interop.GarvoTixClient.DeviceDetailGetStringArray(deviceDetail, (int)DeviceDetailKeys.DEVICE_TYPE, out did_ptrTypes, out did_typesLength);
                    if (ret != GarvoTixClientError.None)
                    {
                        global::Tizen.Log.Error(LOG_TAG, "Fail to get device type array");
                        throw GarvoTixClientError.GetException(ret);
                    }
                    if (did_typesLength > 0)
                    {
                        // A failure while copying or converting the type strings is logged and
                        // rethrown via GetException with the current native result code.
                        try
                        {
                            IntPtr[] temps = new IntPtr[did_typesLength];
                            Marshal.Copy(did_ptrTypes, temps, 0, (int)did_typesLength);
                            did_types = new string[did_typesLength];
                            for (int count = 0; count < (int)did_typesLength; count++)
                            {
                                did_types[count] = Marshal.PtrToStringAnsi(temps[count]);
                            }

                            device.AddDeviceTypes(did_types, (int)did_typesLength);
                        }
                        catch (Exception e)
                        {
                            global::Tizen.Log.Error(LOG_TAG, "Fail to get device type array [" + e.Message + "]");
                            throw GarvoTixClientError.GetException(ret);
                        }
                    }

                    string[] did_resUris;
                    uint did_resLength = 0;
                    IntPtr did_resHandle = IntPtr.Zero;
                    // Each resource URI becomes a new Resource carrying only its Uri. It is added
                    // with false as the third argument, in contrast to the true used by
                    // SubscribeChanged.
                    ret = Interop.GarvoTixClient.DeviceDetailGetStringArray(deviceDetail, (int)DeviceDetailKeys.RESOURCE_URIS, out did_resHandle, out did_resLength);
                    if (ret != GarvoTixClientError.None)
                    {
                        global::Tizen.Log.Error(LOG_TAG, "Fail to get resource uris array");
                        throw GarvoTixClientError.GetException(ret);
                    }
                    if (did_resLength > 0)
                    {
                        try
                        {
                            IntPtr[] temps = new IntPtr[did_resLength];
                            Marshal.Copy(did_resHandle, temps, 0, (int)did_resLength);
                            did_resUris = new string[did_resLength];
                            for (int count = 0; count < (int)did_resLength; count++)
                            {
                                did_resUris[count] = Marshal.PtrToStringAnsi(temps[count]);
                                Resource resource = new Resource();
                                resource.Uri = did_resUris[count];
                                device.AddResource(resource, did_resUris[count], false);
                            }
                        }
                        catch (Exception e)
                        {
                            global::Tizen.Log.Error(LOG_TAG, "Fail to make resUris " + e.Message);
                            throw GarvoTixClientError.GetException(e);
                        }
                    }

                    string[] did_observableResUris;
                    uint did_observableResLength = 0;
                    IntPtr did_observableResHandle = IntPtr.Zero;
                    // Unlike the two arrays above, this block has no local try/catch, so copy or
                    // conversion errors propagate to the caller unchanged.
                    ret = Interop.GarvoTixClient.DeviceDetailGetStringArray(deviceDetail, (int)DeviceDetailKeys.OBSERVABLE_RESOURCE_URIS, out did_observableResHandle, out did_observableResLength);
                    if (ret != GarvoTixClientError.None)
                    {
                        global::Tizen.Log.Error(LOG_TAG, "Fail to get device observable resource uris array");
                        throw GarvoTixClientError.GetException(ret);
                    }
                    if (did_observableResLength > 0)
                    {
                        IntPtr[] temps = new IntPtr[did_observableResLength];
                        Marshal.Copy(did_observableResHandle, temps, 0, (int)did_observableResLength);
                        did_observableResUris = new string[did_observableResLength];
                        for (int count = 0; count < (int)did_observableResLength; count++)
                        {
                            did_observableResUris[count] = Marshal.PtrToStringAnsi(temps[count]);
                        }

                        device.AddObservableResourceUris(did_observableResUris, (int)did_observableResLength);
                    }

                    // A new device enters the list only after every field has been read. If any
                    // read throws, the new device is discarded, while an already-cached device
                    // keeps the fields written before the failure.
                    if (!isExist)
                    {
                        AddDeviceList(device, did, isExist);
                    }
                }
            }
        }

        /// <summary>
        /// Removes every cached device whose Id equals deviceId; an unknown id changes nothing.
        /// </summary>
        internal void RemoveDevice(string deviceId)
        {
            global::Tizen.Log.Debug(LOG_TAG, "Remove Device");
            lock (_deviceLockObject)
            {
                _devices.RemoveAll(x => x.Id == deviceId);
            }
        }

        /// <summary>
        /// After this, the next GetDevices call sees an empty cache and refetches from native code.
        /// </summary>
        internal void RemoveAllDevices()
        {
            global::Tizen.Log.Debug(LOG_TAG, "Remove All devices");
            lock (_deviceLockObject)
            {
                _devices.Clear();
            }
        }

        /// <summary>
        /// Fills the group cache from the native list on first use and returns a snapshot copy. The
        /// literal 1 is passed both to the native list call and as groupType to AddUpdateGroups.
        /// There it selects the group branch only if it equals (int)GroupType.Group.
        /// </summary>
        internal IEnumerable<Group> GetGroups()
        {
            global::Tizen.Log.Debug(LOG_TAG, "Get groups");
            try
            {
                // As with devices, one cached group (for example from GetGroup) makes this skip
                // the native fetch.
                if (_groups.Count <= 0)
                {
                    IntPtr groupHandle = IntPtr.Zero;
                    int groupSize = 0;
                    int ret = Interop.GarvoTixClient.GetGroupList(GarvoTixClientHandle.Instance.Handle, 1, out groupHandle, out groupSize);

                    if (ret == GarvoTixClientError.InvalidParameter || ret == GarvoTixClientError.InvalidParameterNative)
                    {
                        global::Tizen.Log.Error(LOG_TAG, "Fail to get group list : " + ret);
                        return null;
                    }
                    else if (ret != GarvoTixClientError.None)
                    {
                        global::Tizen.Log.Error(LOG_TAG, "Fail to get group list : " + ret);
                        throw GarvoTixClientError.GetException(ret);
                    }

                    if (groupSize > 0)
                    {
                        AddUpdateGroups(1, groupHandle, groupSize, IntPtr.Zero);
                    }
                }

                // The snapshot is taken under the group lock so it cannot overlap AddGroup or
                // RemoveGroup.
                lock (_groupLockObject)
                {
                    return new List<Group>(_groups);
                }
            }
            catch (Exception e)
            {
                global::Tizen.Log.Error(LOG_TAG, e.Message);
                throw GarvoTixClientError.GetException(e);
            }
        }

        /// <summary>
        /// Returns the cached group or fetches it on a miss. Unlike GetDevice, NoData also returns
        /// null here. A fetched group with an empty id is not cached, so FindGroup then returns a
        /// placeholder Group.
        /// </summary>
        internal Group GetGroup(string groupId)
        {
            global::Tizen.Log.Info(LOG_TAG, "Get Group :  " + groupId);
            try
            {
                if (_groups.Exists(x => x.Id == groupId) == false)
                {
                    IntPtr groupHandle = IntPtr.Zero;
                    int ret = Interop.GarvoTixClient.GetGroup(GarvoTixClientHandle.Instance.Handle, groupId, out groupHandle);

                    if (ret == GarvoTixClientError.InvalidParameter ||
                        ret == GarvoTixClientError.InvalidParameterNative || ret == GarvoTixClientError.NoData)
                    {
                        global::Tizen.Log.Error(LOG_TAG, "Fail to get group : " + ret);
                        return null;
                    }
                    else if (ret != GarvoTixClientError.None)
                    {
                        global::Tizen.Log.Error(LOG_TAG, "Fail to get group : " + ret);
                        throw GarvoTixClientError.GetException(ret);
                    }

                    AddUpdateGroup(groupHandle, IntPtr.Zero);
                }

                return FindGroup(groupId);
            }
            catch (Exception e)
            {
                global::Tizen.Log.Error(LOG_TAG, e.Message);
                throw GarvoTixClientError.GetException(e);
            }
        }

        /// <summary>
        /// Returns the cached group or a new Group that is not in the list; the search runs under
        /// the group lock.
        /// </summary>
        internal Group FindGroup(string groupId)
        {
            global::Tizen.Log.Debug(LOG_TAG, "Find Group :  " + groupId);
            lock (_groupLockObject)
            {
                Group group = _groups.Find(x => x.Id == groupId);
                return group != null ? group : new Group();
            }
        }

        /// <summary>
        /// Replace-by-id followed by an append, so the list holds at most one entry per id. An
        /// updated group moves to the end of the list.
        /// </summary>
        private void AddGroup(Group group, string groupId)
        {
            global::Tizen.Log.Info(LOG_TAG, "Add group list :  " + groupId);
            lock (_groupLockObject)
            {
                _groups.RemoveAll(x => x.Id == groupId);
                _groups.Add(group);
            }
        }

        /// <summary>
        /// Removes every group with this id; subgroups whose ParentId matches are left in
        /// _subgroups.
        /// </summary>
        internal void RemoveGroup(string groupId)
        {
            global::Tizen.Log.Debug(LOG_TAG, "Remove _groups");
            lock (_groupLockObject)
            {
                _groups.RemoveAll(x => x.Id == groupId);
            }
        }

        /// <summary>
        /// Fills the subgroup cache from the native list on first use, passing literal 2 as the
        /// list selector and as groupType to AddUpdateGroups. It returns a copy taken under the
        /// group lock.
        /// </summary>
        internal IEnumerable<Subgroup> GetAllSubgroups()
        {
            global::Tizen.Log.Debug(LOG_TAG, "Get All _subgroups");
            try
            {
                if (_subgroups.Count <= 0)
                {
                    IntPtr groupHandle = IntPtr.Zero;
                    int groupSize = 0;
                    int ret = Interop.GarvoTixClient.GetGroupList(GarvoTixClientHandle.Instance.Handle, 2, out groupHandle, out groupSize);

                    if (ret == GarvoTixClientError.InvalidParameter || ret == GarvoTixClientError.InvalidParameterNative)
                    {
                        global::Tizen.Log.Error(LOG_TAG, "Fail to get subgroup list : " + ret);
                        return null;
                    }
                    else if (ret != GarvoTixClientError.None)
                    {
                        global::Tizen.Log.Error(LOG_TAG, "Fail to get subgroup list : " + ret);
                        throw GarvoTixClientError.GetException(ret);
                    }

                    if (groupSize > 0)
                    {
                        AddUpdateGroups(2, groupHandle, groupSize, IntPtr.Zero);
                    }
                }

                lock (_groupLockObject)
                {
                    List<Subgroup> subgroups = new List<Subgroup>(_subgroups);
                    return subgroups;
                }
            }
            catch (Exception e)
            {
                global::Tizen.Log.Error(LOG_TAG, e.Message);
                throw GarvoTixClientError.GetException(e);
            }
        }

        /// <summary>
        /// Uses the same lazy fill as GetAllSubgroups, then returns the subgroups whose ParentId
        /// equals groupId. FindAll builds a new list, so the result is a snapshot and is empty when
        /// nothing matches.
        /// </summary>
        internal IEnumerable<Subgroup> GetSubgroups(string groupId)
        {
            global::Tizen.Log.Debug(LOG_TAG, "Get subgroups with Group ID");
            try
            {
                if (_subgroups.Count <= 0)
                {
                    IntPtr groupHandle = IntPtr.Zero;
                    int groupSize = 0;
                    int ret = Interop.GarvoTixClient.GetGroupList(GarvoTixClientHandle.Instance.Handle, 2, out groupHandle, out groupSize);

                    if (ret == GarvoTixClientError.InvalidParameter || ret == GarvoTixClientError.InvalidParameterNative)
                    {
                        global::Tizen.Log.Error(LOG_TAG, "Fail to get subgroup list : " + ret);
                        return null;
                    }
                    else if (ret != GarvoTixClientError.None)
                    {
                        global::Tizen.Log.Error(LOG_TAG, "Fail to get subgroup list : " + ret);
                        throw GarvoTixClientError.GetException(ret);
                    }

                    if (groupSize > 0)
                    {
                        AddUpdateGroups(2, groupHandle, groupSize, IntPtr.Zero);
                    }
                }

                lock (_groupLockObject)
                {
                    return _subgroups.FindAll(x => x.ParentId == groupId);
                }
            }
            catch (Exception e)
            {
                global::Tizen.Log.Error(LOG_TAG, e.Message);
                throw GarvoTixClientError.GetException(e);
            }
        }

        /// <summary>
        /// Looks up a subgroup by id. On a miss it uses the same native single-group getter as
        /// GetGroup, but merges the result through AddUpdateSubgroup. It returns null on invalid
        /// parameter or NoData.
        /// </summary>
        internal Subgroup GetSubgroup(string groupId)
        {
            global::Tizen.Log.Info(LOG_TAG, "Get Subgroup :  " + groupId);
            try
            {
                if (_subgroups.Exists(x => x.Id == groupId) == false)
                {
                    IntPtr groupHandle = IntPtr.Zero;
                    int ret = Interop.GarvoTixClient.GetGroup(GarvoTixClientHandle.Instance.Handle, groupId, out groupHandle);

                    if (ret == GarvoTixClientError.InvalidParameter ||
                        ret == GarvoTixClientError.InvalidParameterNative ||
                        ret == GarvoTixClientError.NoData)
                    {
                        global::Tizen.Log.Error(LOG_TAG, "Fail to get group : " + ret);
                        return null;
                    }
                    else if (ret != GarvoTixClientError.None)
                    {
                        global::Tizen.Log.Error(LOG_TAG, "Fail to get group : " + ret);
                        throw GarvoTixClientError.GetException(ret);
                    }

                    AddUpdateSubgroup(groupHandle, IntPtr.Zero);
                }
                return FindSubgroup(groupId);
            }
            catch (Exception e)
            {
                global::Tizen.Log.Error(LOG_TAG, e.Message);
                throw GarvoTixClientError.GetException(e);
            }
        }

        /// <summary>
        /// Replace-by-id then append under the group lock, mirroring AddGroup.
        /// </summary>
        private void AddSubgroup(Subgroup group, string groupId)
        {
            global::Tizen.Log.Info(LOG_TAG, "Add subgroup list :  " + groupId);
            lock (_groupLockObject)
            {
                _subgroups.RemoveAll(x => x.Id == groupId);
                _subgroups.Add(group);
            }
        }

        /// <summary>
        /// Also called at the start of AddUpdateSubgroup and from the group Delete notification.
        /// </summary>
        internal void RemoveSubgroup(string groupId)
        {
            global::Tizen.Log.Debug(LOG_TAG, "Remove _subgroups");
            lock (_groupLockObject)
            {
                _subgroups.RemoveAll(x => x.Id == groupId);
            }
        }

        /// <summary>
        /// Treats groupHandle as an array of groupSize pointers and merges each entry as a group or
        /// a subgroup depending on groupType. An entry whose groupType matches neither enum value
        /// is skipped without error. Any exception is logged and rewrapped.
        /// </summary>
        internal void AddUpdateGroups(int groupType, IntPtr groupHandle, int groupSize, IntPtr userData)
        {
            global::Tizen.Log.Debug(LOG_TAG, "Add or update groups(subgroups) : " + groupType);
            try
            {
                IntPtr[] temp = new IntPtr[groupSize];
                // groupSize must be non-negative; a negative size makes the array allocation above
                // throw before this copy.
                Marshal.Copy(groupHandle, temp, 0, groupSize);

                foreach (IntPtr did_info in temp)
                {
                    if (groupType == (int)GroupType.Group)
                    {
                        global::Tizen.Log.Debug(LOG_TAG, "Add or update groups");
                        AddUpdateGroup(did_info, userData);
                    }
                    else if (groupType == (int)GroupType.Subgroup)
                    {
                        global::Tizen.Log.Debug(LOG_TAG, "Add or update SubGroups");
                        AddUpdateSubgroup(did_info, userData);
                    }
                }
            }
            catch (Exception e)
            {
                global::Tizen.Log.Error(LOG_TAG, e.Message);
                throw GarvoTixClientError.GetException(e);
            }
        }

        /// <summary>
        /// Merges one native group into the cache. Name, nick, owner and type are assigned as
        /// returned, even when empty. Device ids are passed to the group, which may report one
        /// device id for removal from the shared device cache. Subgroup ids are resolved through
        /// GetSubgroup, which can itself call native code and fill the subgroup cache.
        /// </summary>
        internal void AddUpdateGroup(IntPtr groupHandle, IntPtr userData)
        {
            global::Tizen.Log.Debug(LOG_TAG, "Add or update a group");
            string groupId = string.Empty;
            int ret = Interop.GarvoTixClient.GroupGetString(groupHandle, (int)GroupKeys.GROUP_ID, out groupId);
            if (ret != GarvoTixClientError.None)
            {
                global::Tizen.Log.Error(LOG_TAG, "Fail to get a group id");
                throw GarvoTixClientError.GetException(ret);
            }

            // A group with no id is logged and ignored, so GetGroup then falls back to FindGroup's
            // placeholder.
            if (string.IsNullOrEmpty(groupId))
            {
                global::Tizen.Log.Error(LOG_TAG, "The group id is empty");
                return;
            }

            // Starts from the cached object when one exists, so fields are overwritten in place on
            // the instance callers may already hold.
            Group group = FindGroup(groupId);
            group.Id = groupId;

            string groupName = string.Empty;
            ret = Interop.GarvoTixClient.GroupGetString(groupHandle, (int)GroupKeys.GROUP_NAME, out groupName);
            if (ret != GarvoTixClientError.None)
            {
                global::Tizen.Log.Error(LOG_TAG, "Fail to get group name");
                throw GarvoTixClientError.GetException(ret);
            }
            group.Name = groupName;

            string groupNick = string.Empty;
            ret = Interop.GarvoTixClient.GroupGetString(groupHandle, (int)GroupKeys.GROUP_NICK, out groupNick);
            if (ret != GarvoTixClientError.None)
            {
                global::Tizen.Log.Error(LOG_TAG, "Fail to get group nick");
                throw GarvoTixClientError.GetException(ret);
            }
            group.Nick = groupNick;

            string groupOwner = string.Empty;
            ret = Interop.GarvoTixClient.GroupGetString(groupHandle, (int)GroupKeys.OWNER, out groupOwner);
            if (ret != GarvoTixClientError.None)
            {
                global::Tizen.Log.Error(LOG_TAG, "Fail to get group owner");
                throw GarvoTixClientError.GetException(ret);
            }
            group.Owner = groupOwner;

            string groupType = string.Empty;
            ret = Interop.GarvoTixClient.GroupGetString(groupHandle, (int)GroupKeys.GROUP_TYPE, out groupType);
            if (ret != GarvoTixClientError.None)
            {
                global::Tizen.Log.Error(LOG_TAG, "Fail to get group type");
                throw GarvoTixClientError.GetException(ret);
            }
            group.Type = groupType;

            string[] deviceIds;
            uint deviceLength = 0;
            IntPtr plDeviceId = IntPtr.Zero;
            ret = Interop.GarvoTixClient.GroupGetStringArray(groupHandle, (int)GroupKeys.DEVICE_ID, out plDeviceId, out deviceLength);
            if (ret != GarvoTixClientError.None)
            {
                global::Tizen.Log.Error(LOG_TAG, "Fail to get device id array");
                throw GarvoTixClientError.GetException(ret);
            }
            if (deviceLength > 0)
            {
                try
                {
                    IntPtr[] temps = new IntPtr[deviceLength];
                    Marshal.Copy(plDeviceId, temps, 0, (int)deviceLength);
                    deviceIds = new string[deviceLength];
                    for (int count = 0; count < (int)deviceLength; count++)
                    {
                        deviceIds[count] = Marshal.PtrToStringAnsi(temps[count]);
                    }
                    string removeDevice = string.Empty;
                    // The group's device list is updated from the native ids. At most one removed
                    // id comes back through the out parameter.
                    group.AddUpdateDeviceList(deviceIds, (int)deviceLength, out removeDevice);

                    // A reported id is dropped from the static device cache under the device lock.
                    // The group lock is not held at this point, so the two locks are never nested
                    // here.
                    if (!string.IsNullOrEmpty(removeDevice))
                    {
                        lock (_deviceLockObject)
                        {
                            _devices.RemoveAll(x => x.Id == removeDevice);
                        }
                    }
                }
                catch (Exception e)
                {
                    global::Tizen.Log.Error(LOG_TAG, e.Message);
                    throw GarvoTixClientError.GetException(e);
                }
            }

            uint subgroupLength = 0;
            IntPtr plSubgroupId = IntPtr.Zero;
            ret = Interop.GarvoTixClient.GroupGetStringArray(groupHandle, (int)GroupKeys.SUB_GROUP_ID, out plSubgroupId, out subgroupLength);
            if (ret != GarvoTixClientError.None)
            {
                global::Tizen.Log.Error(LOG_TAG, "Fail to get subgroup id array");
                throw GarvoTixClientError.GetException(ret);
            }
            if (subgroupLength > 0)
            {
                try
                {
                    IntPtr[] temps = new IntPtr[subgroupLength];
                    Marshal.Copy(plSubgroupId, temps, 0, (int)subgroupLength);
                    for (int count = 0; count < (int)subgroupLength; count++)
                    {
                        string subgroupId = Marshal.PtrToStringAnsi(temps[count]);

                        // GetSubgroup returns null on invalid parameter or NoData, and such ids
                        // are skipped instead of failing the whole group.
                        Subgroup subgroup = GetSubgroup(subgroupId);
                        if ( subgroupId != null && subgroup != null )
                        {
                            group.AddSubgroup(subgroup, subgroupId);
                        }
                    }
                }
                catch (Exception e)
                {
                    global::Tizen.Log.Error(LOG_TAG, "Fail to make resUris " + e.Message);
                    throw GarvoTixClientError.GetException(e);
                }
            }

            // The group is stored only after every read succeeds. On failure, a new group is not
            // cached, while an existing group keeps the fields already overwritten.
            AddGroup(group, groupId);
        }

        /// <summary>
        /// Merges one native subgroup. Unlike AddUpdateGroup, it builds a fresh Subgroup each time
        /// instead of updating the cached instance, so references held by callers keep the old
        /// values.
        /// </summary>
        internal void AddUpdateSubgroup(IntPtr groupHandle, IntPtr userData)
        {
            global::Tizen.Log.Debug(LOG_TAG, "Add or update a subgroup");
            string groupId = string.Empty;
            int ret = Interop.GarvoTixClient.GroupGetString(groupHandle, (int)GroupKeys.GROUP_ID, out groupId);
            if (ret != GarvoTixClientError.None)
            {
                global::Tizen.Log.Error(LOG_TAG, "Fail to get a group id");
                throw GarvoTixClientError.GetException(ret);
            }

            // A subgroup with no id is ignored, and the cached entries stay as they were.
            if (string.IsNullOrEmpty(groupId))
            {
                global::Tizen.Log.Error(LOG_TAG, "The group id is empty");
                return;
            }

            // The old entry is removed before any field is read. A native error in a later read
            // therefore leaves no cached entry for this id, and the next GetSubgroup fetches it
            // again.
            RemoveSubgroup(groupId);
            Subgroup subgroup = new Subgroup();
            subgroup.Id = groupId;

            string parentId = string.Empty;
            ret = Interop.GarvoTixClient.GroupGetString(groupHandle, (int)GroupKeys.PARENT_ID, out parentId);
            if (ret != GarvoTixClientError.None)
            {
                global::Tizen.Log.Error(LOG_TAG, "Fail to get group parent id");
                throw GarvoTixClientError.GetException(ret);
            }
            subgroup.ParentId = parentId;

            string groupName = string.Empty;
            ret = Interop.GarvoTixClient.GroupGetString(groupHandle, (int)GroupKeys.GROUP_NAME, out groupName);
            if (ret != GarvoTixClientError.None)
            {
                global::Tizen.Log.Error(LOG_TAG, "Fail to get group name");
                throw GarvoTixClientError.GetException(ret);
            }
            subgroup.Name = groupName;

            string groupNick = string.Empty;
            ret = Interop.GarvoTixClient.GroupGetString(groupHandle, (int)GroupKeys.GROUP_NICK, out groupNick);
            if (ret != GarvoTixClientError.None)
            {
                global::Tizen.Log.Error(LOG_TAG, "Fail to get group nick");
                throw GarvoTixClientError.GetException(ret);
            }
            subgroup.Nick = groupNick;

            string groupOwner = string.Empty;
            ret = Interop.GarvoTixClient.GroupGetString(groupHandle, (int)GroupKeys.OWNER, out groupOwner);
            if (ret != GarvoTixClientError.None)
            {
                global::Tizen.Log.Error(LOG_TAG, "Fail to get group owner");
                throw GarvoTixClientError.GetException(ret);
            }
            subgroup.Owner = groupOwner;

            string groupType = string.Empty;
            ret = Interop.GarvoTixClient.GroupGetString(groupHandle, (int)GroupKeys.GROUP_TYPE, out groupType);
            if (ret != GarvoTixClientError.None)
            {
                global::Tizen.Log.Error(LOG_TAG, "Fail to get group type");
                throw GarvoTixClientError.GetException(ret);
            }
            subgroup.Type = groupType;

            IntPtr plDeviceId = IntPtr.Zero;
            uint deviceLength = 0;
            ret = Interop.GarvoTixClient.GroupGetStringArray(groupHandle, (int)GroupKeys.DEVICE_ID, out plDeviceId, out deviceLength);
            if (ret != GarvoTixClientError.None)
            {
                global::Tizen.Log.Error(LOG_TAG, "Fail to get device id array");
                throw GarvoTixClientError.GetException(ret);
            }
            if (deviceLength > 0)
            {
                try
                {
                    IntPtr[] temps = new IntPtr[deviceLength];
                    Marshal.Copy(plDeviceId, temps, 0, (int)deviceLength);
                    string[] deviceIds = new string[deviceLength];
                    for (int count = 0; count < (int)deviceLength; count++)
                    {
                        deviceIds[count] = Marshal.PtrToStringAnsi(temps[count]);
                    }

                    string removeDevice = string.Empty;
                    // Same device-list handling as AddUpdateGroup: one returned id, if present, is
                    // removed from the static device cache.
                    subgroup.AddUpdateDeviceList(deviceIds, (int)deviceLength, out removeDevice);

                    if (!string.IsNullOrEmpty(removeDevice))
                    {
                        lock (_deviceLockObject)
                        {
                            _devices.RemoveAll(x => x.Id == removeDevice);
                        }
                    }
                }
                catch (Exception e)
                {
                    global::Tizen.Log.Error(LOG_TAG, e.Message);
                    throw GarvoTixClientError.GetException(e);
                }
            }

            // The new subgroup is stored only if every read above succeeded.
            AddSubgroup(subgroup, groupId);
        }

        /// <summary>
        /// Clears groups and subgroups together under one lock, so no reader sees one list cleared
        /// and the other not.
        /// </summary>
        internal void RemoveAllGroups()
        {
            global::Tizen.Log.Debug(LOG_TAG, "Remove All groups");
            lock (_groupLockObject)
            {
                _groups.Clear();
                _subgroups.Clear();
            }
        }

        /// <summary>
        /// Returns the cached subgroup or a new Subgroup that is not in the list; it does not call
        /// native code.
        /// </summary>
        internal Subgroup FindSubgroup(string groupId)
        {
            global::Tizen.Log.Info(LOG_TAG, "Find Subgroup :  " + groupId);
            lock (_groupLockObject)
            {
                Subgroup subgroup = _subgroups.Find(x => x.Id == groupId);
                return subgroup != null ? subgroup : new Subgroup();
            }
        }

        /// <summary>
        /// Fills the scene cache from the native list on first use and returns a copy taken under
        /// the scene lock. An invalid-parameter result returns null, and other native errors throw.
        /// </summary>
        internal IEnumerable<Scene> GetScenes()
        {
            global::Tizen.Log.Debug(LOG_TAG, "Get scenes");
            try
            {
                if (_scenes.Count <= 0)
                {
                    int ret = GarvoTixClientError.None;
                    IntPtr sceneHandle = IntPtr.Zero;
                    int sceneSize = 0;

                    ret = Interop.GarvoTixClient.GetSceneList(GarvoTixClientHandle.Instance.Handle, out sceneHandle, out sceneSize);

                    if (ret == GarvoTixClientError.InvalidParameter || ret == GarvoTixClientError.InvalidParameterNative)
                    {
                        global::Tizen.Log.Error(LOG_TAG, "Fail to get scene list : " + ret);
                        return null;
                    }
                    else if (ret != GarvoTixClientError.None)
                    {
                        global::Tizen.Log.Error(LOG_TAG, "Fail to get scene list : " + ret);
                        throw GarvoTixClientError.GetException(ret);
                    }

                    if (sceneSize > 0)
                    {
                        // The array form is used because the handle holds sceneSize scene
                        // pointers.
                        AddUpdateScenes((int)NotificationType.Default, sceneHandle, sceneSize, IntPtr.Zero, true);
                    }
                }

                lock (_sceneLockObject)
                {
                    return new List<Scene>(_scenes);
                }
            }
            catch (Exception e)
            {
                global::Tizen.Log.Error(LOG_TAG, e.Message);
                throw GarvoTixClientError.GetException(e);
            }
        }

        /// <summary>
        /// Returns the cached scene or fetches one by id on a miss. If the fetched scene has an
        /// empty id, nothing is cached and FindScene returns a placeholder Scene.
        /// </summary>
        internal Scene GetScene(string sceneId)
        {
            global::Tizen.Log.Info(LOG_TAG, "Get Scene :  " + sceneId);
            try
            {
                if (_scenes.Exists(x => x.Id == sceneId) == false)
                {
                    int ret = GarvoTixClientError.None;

                    IntPtr sceneHandle = IntPtr.Zero;
                    ret = Interop.GarvoTixClient.GetScene(GarvoTixClientHandle.Instance.Handle, sceneId, out sceneHandle);

                    if (ret == GarvoTixClientError.InvalidParameter || ret == GarvoTixClientError.InvalidParameterNative)
                    {
                        global::Tizen.Log.Error(LOG_TAG, "Fail to get scene list : " + ret);
                        return null;
                    }
                    else if (ret != GarvoTixClientError.None)
                    {
                        global::Tizen.Log.Error(LOG_TAG, "Fail to get scene : " + ret);
                        throw GarvoTixClientError.GetException(ret);
                    }

                    // A size of 1 with isArray false makes AddUpdateScenes treat sceneHandle
                    // itself as the single scene.
                    AddUpdateScenes((int)NotificationType.Default, sceneHandle, 1, IntPtr.Zero, false);
                }
                return FindScene(sceneId);
            }
            catch (Exception e)
            {
                global::Tizen.Log.Error(LOG_TAG, e.Message);
                throw GarvoTixClientError.GetException(e);
            }
        }

        /// <summary>
        /// Returns the cached scene or a new Scene that is not in the list; the search runs under
        /// the scene lock.
        /// </summary>
        internal Scene FindScene(string sceneId)
        {
            global::Tizen.Log.Info(LOG_TAG, "Find Scene :  " + sceneId);
            lock (_sceneLockObject)
            {
                Scene scene = _scenes.Find(x => x.Id == sceneId);
                return scene != null ? scene : new Scene();
            }
        }

        /// <summary>
        /// Replace-by-id then append, keeping one entry per id; the updated scene moves to the end.
        /// </summary>
        private void AddSceneList(Scene scene, string sceneId)
        {
            global::Tizen.Log.Info(LOG_TAG, "Add scene list :  " + sceneId);
            lock (_sceneLockObject)
            {
                _scenes.RemoveAll(x => x.Id == sceneId);
                _scenes.Add(scene);
            }
        }

        /// <summary>
        /// Removes every scene with this id. Called for Delete notifications with the id supplied
        /// by native code.
        /// </summary>
        internal void RemoveScene(string sceneId)
        {
            global::Tizen.Log.Debug(LOG_TAG, "Remove Scene");
            lock (_sceneLockObject)
            {
                _scenes.RemoveAll(x => x.Id == sceneId);
            }
        }

        internal void RemoveAllScenes()
        {
            global::Tizen.Log.Debug(LOG_TAG, "Remove All scenes");
            lock (_sceneLockObject)
            {
                _scenes.Clear();
            }
        }

        /// <summary>
        /// Same array-or-single pattern as AddUpdateDeviceDetail. With isArray true, sceneSize
        /// pointers are copied from sceneHandle; otherwise sceneHandle is the one scene. Each scene
        /// with a non-empty id is looked up or created, its id and value are set, and it is stored
        /// by replace-by-id.
        /// </summary>
        internal void AddUpdateScenes(int sceneType, IntPtr sceneHandle, int sceneSize, IntPtr userData, bool isArray)
        {
            global::Tizen.Log.Debug(LOG_TAG, "Add or update scenes");
            // With isArray false, sceneSize must be at least 1 because slot 0 is written.
            IntPtr[] temp = new IntPtr[sceneSize];

            if (isArray)
            {
                global::Tizen.Log.Info(LOG_TAG, "scene array");
                Marshal.Copy(sceneHandle, temp, 0, sceneSize);
            }
            else
            {
                global::Tizen.Log.Info(LOG_TAG, "scene handle");
                temp[0] = sceneHandle;
            }

            int ret = 0;
            foreach (IntPtr sceneInfo in temp)
            {
                string sid;
                ret = Interop.GarvoTixClient.SceneGetString(sceneInfo, (int)SceneKeys.SCENE_ID, out sid);
                if (ret != GarvoTixClientError.None)
                {
                    global::Tizen.Log.Error(LOG_TAG, "Fail to get scene id");
                    throw GarvoTixClientError.GetException(ret);
                }

                // Scenes with a null or empty id are skipped without reading their value.
                if (!string.IsNullOrEmpty(sid))
                {
                    Scene scene = FindScene(sid);
                    scene.Id = sid;

                    string sValue;
                    ret = Interop.GarvoTixClient.SceneGetString(sceneInfo, (int)SceneKeys.SVALUE, out sValue);
                    if (ret != GarvoTixClientError.None)
                    {
                        global::Tizen.Log.Error(LOG_TAG, "Fail to get scene json value");
                        throw GarvoTixClientError.GetException(ret);
                    }

                    // An empty native value is stored as null, so Value is either a non-empty
                    // string or null. For example, "" becomes null, while any other string is
                    // kept.
                    scene.Value = !string.IsNullOrEmpty(sValue) ? sValue : null;

                    // A cached scene is first modified in place and then removed and re-added by
                    // id, so the same object ends up at the end of the list.
                    AddSceneList(scene, sid);
                }
            }
        }

        /// <summary>
        /// Adding a handler builds a native callback that merges the received details into the
        /// device cache and then raises _deviceDetailUpdated. Each add creates and registers a new
        /// delegate, replacing the one stored in the static field.
        /// </summary>
        internal unsafe event EventHandler<DeviceInfoEventArgs> DeviceDetailUpdated
        {
            add
            {
                // The native callback always passes its handle as an array of deviceDetailSize
                // details. Exceptions are logged and not rethrown, so none propagates back into
                // the native caller.
                _deviceDetailUpdatedCallback = (deviceDetailHandle, deviceDetailSize, userData) =>
                {
                    try
                    {
                        string did;
                        AddUpdateDeviceDetail(deviceDetailHandle, deviceDetailSize, out did, userData, true);
                        // DeviceId is empty unless the notification carried exactly one detail
                        // with a non-empty id.
                        DeviceInfoEventArgs args = new DeviceInfoEventArgs
                        {
                            NotificationType = NotificationType.Default,
                            DeviceId = did
                        };

                        // Handlers receive a null sender. If the merge above threw, this line is
                        // skipped and no event is raised.
                        _deviceDetailUpdated?.Invoke(null, args);
                    }
                    catch (Exception e)
                    {
                        global::Tizen.Log.Error(LOG_TAG, e.Message);
                    }
                };

                // Registration happens before the handler is stored. If it fails, the exception
                // propagates and the handler is not added.
                int ret = Interop.GarvoTixClient.SetDeviceDetailListUpdatedCB(GarvoTixClientHandle.Instance.Handle, _deviceDetailUpdatedCallback, (IntPtr)null);
                if (ret != GarvoTixClientError.None)
                {
                    global::Tizen.Log.Error(LOG_TAG, "Fail to set device detail update callback");
                    throw GarvoTixClientError.GetException(ret);
                }

                _deviceDetailUpdated += value;
            }
            remove
            {
                // The handler is removed and the delegate field cleared before the native
                // unregister call. A failing unregister throws after both have already happened.
                _deviceDetailUpdated -= value;
                _deviceDetailUpdatedCallback = null;
                int ret = Interop.GarvoTixClient.UnsetDeviceDetailListUpdatedCB(GarvoTixClientHandle.Instance.Handle);
                if (ret != GarvoTixClientError.None)
                {
                    global::Tizen.Log.Error(LOG_TAG, "Fail to unset device detail update callback");
                    throw GarvoTixClientError.GetException(ret);
                }
            }
        }

        /// <summary>
        /// Same pattern as DeviceDetailUpdated for group and subgroup changes. The native callback
        /// supplies a notification type, a group type, an array of group handles with its size, and
        /// the affected group id.
        /// </summary>
        internal unsafe event EventHandler<GroupInfoEventArgs> GroupListUpdated
        {
            add
            {
                _groupListUpdatedCallback = (notificationType, groupType, groupHandle, groupSize, groupId, userData) =>
                {
                    try
                    {
                        // The arguments are built from the raw native values before any cache
                        // work. The integers are cast to the enums without range checks.
                        GroupInfoEventArgs args = new GroupInfoEventArgs
                        {
                            GroupType = (GroupType)groupType,
                            NotificationType = (NotificationType)notificationType,
                            GroupId = groupId
                        };

                        global::Tizen.Log.Info(LOG_TAG, "Received Group Noti : " + notificationType);
                        // Default, Created and Updated merge the delivered handles into the group
                        // or subgroup cache. Delete removes by id from the cache chosen by
                        // groupType. Any other type throws NoData, which the catch below logs.
                        switch ((NotificationType)notificationType)
                        {
                            case NotificationType.Default:
                            case NotificationType.Created:
                            case NotificationType.Updated:  // fall through
                                // groupType from native code selects group or subgroup handling,
                                // and groupHandle is read as groupSize pointers.
                                AddUpdateGroups(groupType, groupHandle, groupSize, userData);
                                break;

                            // Delete uses only groupId and does not read the handle array. A
                            // groupType matching neither enum value removes nothing.
                            case NotificationType.Delete:
                                if (groupType == (int)GroupType.Group)
                                    RemoveGroup(groupId);
                                else if  (groupType == (int)GroupType.Subgroup)
                                    RemoveSubgroup(groupId);
                                break;

                            // The exception is caught by this lambda's own catch, so an unknown
                            // notification type means subscribers are not notified.
                            default:
                                global::Tizen.Log.Error(LOG_TAG, "Invalid Group noti type");
                                throw GarvoTixClientError.GetException(GarvoTixClientError.NoData);
                        }

                        global::Tizen.Log.Info(LOG_TAG, "Send Group Noti : " + args.NotificationType);
                        // Raised after the cache is updated, so handlers that call FindGroup or
                        // GetGroup see the new state.
                        _groupListUpdated?.Invoke(null, args);
                    }
                    catch (Exception e)
                    {
                        global::Tizen.Log.Error(LOG_TAG, e.Message);
                    }
                };

                // As with devices, a failed registration throws before the handler is stored.
                int ret = Interop.GarvoTixClient.SetGroupListUpdatedCB(GarvoTixClientHandle.Instance.Handle, _groupListUpdatedCallback, (IntPtr)null);
                if (ret != GarvoTixClientError.None)
                {
                    global::Tizen.Log.Error(LOG_TAG, "Fail to set group list update callback");
                    throw GarvoTixClientError.GetException(ret);
                }

                _groupListUpdated += value;
            }
            remove
            {
                // Clears the handler and delegate field before unregistering natively; a failing
                // unset still throws afterwards.
                _groupListUpdated -= value;
                _groupListUpdatedCallback = null;
                int ret = Interop.GarvoTixClient.UnsetGroupListUpdatedCB(GarvoTixClientHandle.Instance.Handle);
                if (ret != GarvoTixClientError.None)
                {
                    global::Tizen.Log.Error(LOG_TAG, "Fail to unset group list update callback");
                    throw GarvoTixClientError.GetException(ret);
                }
            }
        }
        /// <summary>
        /// Same pattern for scenes. The native callback supplies a notification type, an array of
        /// scene handles with its size, and the affected scene id.
        /// </summary>
        internal unsafe event EventHandler<SceneInfoEventArgs> SceneListUpdated
        {
            add
            {
                _sceneListUpdatedCallback = (notificationType, sceneHandle, sceneSize, sceneId, userData) =>
                {
                    try
                    {
                        SceneInfoEventArgs args = new SceneInfoEventArgs
                        {
                            NotificationType = (NotificationType)notificationType,
                            SceneId = sceneId
                        };

                        // Default, Created and Updated merge the delivered scenes, Delete removes
                        // the scene by id, and any other type throws NoData. That exception is
                        // caught below, so no event is raised for it.
                        switch ((NotificationType)notificationType)
                        {
                            case NotificationType.Default:
                            case NotificationType.Created:
                            case NotificationType.Updated:  // fall through
                                // The notification type is passed as the sceneType argument, and
                                // the handle is read as an array of sceneSize scene pointers.
                                AddUpdateScenes(notificationType, sceneHandle, sceneSize, IntPtr.Zero, true);
                                break;

                            case NotificationType.Delete:
                                RemoveScene(sceneId);
                                break;

                            default:
                                global::Tizen.Log.Error(LOG_TAG, "Invalid Scene noti type");
                                throw GarvoTixClientError.GetException(GarvoTixClientError.NoData);
                        }

                        global::Tizen.Log.Info(LOG_TAG, "Send Scene Noti : " + args.NotificationType);
                        // Handlers run after the scene cache change and receive a null sender.
                        _sceneListUpdated?.Invoke(null, args);
                    }
                    catch (Exception e)
                    {
                        global::Tizen.Log.Error(LOG_TAG, e.Message);
                    }
                };

                // Registration precedes storing the handler; a native error throws and leaves
                // _sceneListUpdated unchanged.
                int ret = Interop.GarvoTixClient.SetSceneListUpdatedCB(GarvoTixClientHandle.Instance.Handle, _sceneListUpdatedCallback, (IntPtr)null);
                if (ret != GarvoTixClientError.None)
                {
                    global::Tizen.Log.Error(LOG_TAG, "Fail to set scene list update callback");
                    throw GarvoTixClientError.GetException(ret);
                }

                _sceneListUpdated += value;
            }
            remove
            {
                // Clears the handler and delegate field, then unregisters natively, throwing if
                // the unset fails.
                _sceneListUpdated -= value;
                _sceneListUpdatedCallback = null;
                int ret = Interop.GarvoTixClient.UnsetSceneListUpdatedCB(GarvoTixClientHandle.Instance.Handle);
                if (ret != GarvoTixClientError.None)
                {
                    global::Tizen.Log.Error(LOG_TAG, "Fail to unset scene list update callback");
                    throw GarvoTixClientError.GetException(ret);
                }
            }
        }
    }
}
