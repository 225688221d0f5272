/*
 * Declares the string keys, event payloads, logging helpers and request parameter types shared
 * across this namespace. The key classes hold the exact strings used to read and write named
 * values, and the EventArgs subclasses carry results such as an Error plus a PropertyList, or
 * found, updated and removed items, to event handlers. Logger and DetailLogger send messages to
 * Tizen.Log under ApiConfig.Instance.LogTag. Each RequestParam subclass sets its request name and
 * service name in its constructor, so a caller only creates the subclass and fills in the
 * remaining properties before passing it on.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications.Notification;
using Tizen.Messaging.Push;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// Key strings for named values. A lookup must use the exact string, so changing a value here
    /// changes what is read and written wherever the field is used, while renaming a field changes
    /// nothing at run time.
    /// </summary>
    class PropertyKey
    {
        internal static readonly string DeviceId = "device_id";
        internal static readonly string DeviceIds = "dev_ids";
        internal static readonly string DeviceName = "device_name";
        internal static readonly string LocationId = "location_id";
        internal static readonly string LocationName = "location_name";
        internal static readonly string LocationIsOwner = "location_is_owner";
        internal static readonly string LocationOwnerName = "location_owner_name";
        internal static readonly string LocationPermission = "location_permission";
        internal static readonly string GroupId = "group_id";
        internal static readonly string RoomId = "room_id";
        internal static readonly string RoomName = "room_name";
        internal static readonly string RoomCount = "room_count";
        internal static readonly string RoomInfo = "room_info";
        internal static readonly string SubDeviceType = "subdevice_type";
        internal static readonly string IconUrl = "icon_url";
        internal static readonly string ControlType = "control_type";
        internal static readonly string ActionState = "action_state";
        internal static readonly string StateText = "state_text";
        internal static readonly string ActiveState = "active_state";
        internal static readonly string RunningState = "running_state";
        internal static readonly string ActionUrl = "action_url";
        internal static readonly string CloudStatus = "cloud_device_status";
        internal static readonly string Controllable = "controllable";
        internal static readonly string NumOfSubDeviceCards = "num_of_sub_device_cards";
        internal static readonly string SubDeviceCardListInfo = "sub_device_card_list_info";
        internal static readonly string ServerDpUri = "tizen_server_dp_uri";
        internal static readonly string GetDeviceIconInfoResult = "get_device_icon_info_result";
        internal static readonly string DeviceIconInfo = "device_icon_info";
        internal static readonly string SceneIconInfo = "scene_icon_info";
        internal static readonly string SceneId = "scene_id";
        internal static readonly string SceneJson = "scene_json";
        internal static readonly string RoutineId = "routine_id";
        /// <summary>
        /// The field name and its string differ: RoutineEnable is the plain key "enable", not a
        /// routine-prefixed one.
        /// </summary>
        internal static readonly string RoutineEnable = "enable";
        internal static readonly string RoutineJson = "routine_json";
        internal static readonly string ResultValue = "result_value";
        internal static readonly string FavoriteId = "favorite_id";
        internal static readonly string FavoriteInfoArray = "favorite_info_array";
        internal static readonly string FavoriteInfo = "favorite_info";
        internal static readonly string GetFavoriteResult = "get_favorite_result";
        internal static readonly string HubInfo = "st_hub_info";
        internal static readonly string HubId = "st_hub_di";
        internal static readonly string HubLocationId = "st_hub_location_id";
        internal static readonly string HubRoomId = "st_hub_room_id";
        internal static readonly string CameraStreamUrl = "camera_stream_url";
        internal static readonly string AccessToken = "access_token";
        internal static readonly string IsSuccess = "is_success";
        internal static readonly string InnerViewUrl = "inner_view_url";
        internal static readonly string Datetime = "datetime";
        internal static readonly string IsSignIn = "is_sign_in";
        /// <summary>
        /// The st_hub_ prefixed keys are written under their own string values, which do not always
        /// follow the field name (HubId maps to "st_hub_di", HubOnboardingProgress to
        /// "st_hub_progress").
        /// </summary>
        internal static readonly string ResetHubResultData = "st_reset_hub_result_data";
        internal static readonly string HubAgentInstallStarted = "st_hub_agent_install_started";
        internal static readonly string HubOnboardingProgress = "st_hub_progress";
        internal static readonly string HubOnboardingSuccessData = "st_hub_onboarding_success_data";
        internal static readonly string HubDiscoveryTimeout = "st_hub_discovery_timeout";
        internal static readonly string Result = "result";
        internal static readonly string CameraNotificationType = "camera_notification_type";
        internal static readonly string PushProvider = "push_provider";
        internal static readonly string PushRegId = "push_reg_id";
        internal static readonly string PushAppId = "push_app_id";
        internal static readonly string Locale= "locale";
        internal static readonly string Status = "status";
        internal static readonly string BlockDeviceIds= "block_device_ids";
        internal static readonly string DevicesSize= "devices_size";
        internal static readonly string MoveDevicesResult = "move_devices_result";
        internal static readonly string ChangeDeviceNameResult = "change_device_name_result";
        /// <summary>
        /// Snake case "installed_app_id" here, while LifeKey.InstalledAppId is camel case
        /// "installedAppId"; the two are not interchangeable, so pick the class that matches the
        /// data being read.
        /// </summary>
        internal static readonly string InstalledAppId = "installed_app_id";
        internal static readonly string CreateFavoriteResult = "create_favorite_result";
        internal static readonly string DeleteFavoriteResult = "delete_favorite_result";
        internal static readonly string CreateRoomResult = "create_room_result";
        /// <summary>
        /// The field is DeleteRoomResult but its string is "remove_room_result"; lookups match on
        /// the string, not the field name.
        /// </summary>
        internal static readonly string DeleteRoomResult = "remove_room_result";
        internal static readonly string ChangeRoomNameResult = "change_room_name_result";
        internal static readonly string ReplaceFavoriteResult = "replace_favorite_result";
        internal static readonly string WifiLockerUserSettingInfo = "wifi_locker_user_setting_info_json";
        internal static readonly string WifiLockerUserSettingEnabled = "wifi_locker_user_setting_enabled";
        internal static readonly string ActiveUserEventCategory = "active_user_event_category";
        internal static readonly string ActiveUserEventAction = "active_user_event_action";
        internal static readonly string ActiveUserEventLabel = "active_user_event_label";
        internal static readonly string ActiveUserEventMetadata = "active_user_event_metadata";
        internal static readonly string Data = "data";
        internal static readonly string Component = "component";
        internal static readonly string Capability = "capability";
        internal static readonly string Command = "command";
        internal static readonly string Argument = "argument";
        internal static readonly string LocksmithKey = "locksmith_key";
        internal static readonly string LocksmithValue = "locksmith_value";
        internal static readonly string LocksmithInfoJson = "locksmith_info_json";
        internal static readonly string EnvIotCloud = "env_iot_cloud";
        internal static readonly string EnvUiMeta = "env_ui_meta";
        internal static readonly string Uid = "uid";
        internal static readonly string FailedReason = "failed_reason";
    }

    /// <summary>
    /// Keys for one favorite entry. These snake case keys differ from the camel case keys in
    /// FavoriteMigrationStatusKey and LifeKey.
    /// </summary>
    class FavoriteKey
    {
        internal static readonly string FavoriteId = "favorite_id";
        internal static readonly string LocationId = "location_id";
        internal static readonly string MemberId = "member_id";
        internal static readonly string MemberType = "member_type";
        internal static readonly string CreateDate = "create_date";
        internal static readonly string LastUpdateDate = "last_update_date";
        internal static readonly string Order = "order";
        /// <summary>
        /// Unlike MemberId ("member_id"), this key is camel case "memberId", so the two spellings
        /// cannot be swapped.
        /// </summary>
        internal static readonly string MemberIdForCreate = "memberId";
    }

    /// <summary>
    /// Keys for a favorite migration status result. LocationId is snake case while the other three
    /// values are camel case, so both styles appear in one set.
    /// </summary>
    class FavoriteMigrationStatusKey
    {
        internal static readonly string GetFavoriteMigrationStatusResult = "get_favorite_migration_status_result";
        internal static readonly string LocationId = "location_id";
        internal static readonly string IsMigrated = "isMigrated";
        internal static readonly string LastUpdatedDate = "lastUpdatedDate";
        internal static readonly string DeviceModel = "deviceModel";
    }

    /// <summary>
    /// Keys for the result of setting favorite migration status. LocationId repeats the same
    /// "location_id" string as FavoriteMigrationStatusKey.
    /// </summary>
    class UpdateFavoriteMigrationStatusKey
    {
        internal static readonly string UpdateFavoriteMigrationStatusResult = "update_favorite_migration_status_result";
        internal static readonly string LocationId = "location_id";
        internal static readonly string FavoriteMigrationStatusInfo = "favorite_migration_status_info";
        internal static readonly string StatusResult = "status_result";
    }

    /// <summary>
    /// Camel case keys for installed service app entries. InstalledServiceAppInfoJson and
    /// EnergyInfoJson are snake case or suffixed differently, so each key must be copied as
    /// written.
    /// </summary>
    class LifeKey
    {
        internal static readonly string InstalledServiceAppInfoJson = "installed_service_app_info_json";
        internal static readonly string InstalledAppId = "installedAppId";
        internal static readonly string EndpointAppId = "endpointAppId";
        internal static readonly string AppInternalName = "appInternalName";
        internal static readonly string ServiceCode = "serviceCode";
        internal static readonly string LocationId = "locationId";
        internal static readonly string PluginId = "pluginId";
        internal static readonly string PluginUri = "pluginUri";
        internal static readonly string RenderingData = "renderingData";
        internal static readonly string EnergyInfoJson = "energyInfoJson";
    }

    /// <summary>
    /// Name strings compared by exact text, spaces and capitals included, so "Air Care" will not
    /// match "AirCare" or "air care".
    /// </summary>
    class LifeNameType
    {
        internal static readonly string Energy = "Energy";
        internal static readonly string AirCare = "Air Care";
        internal static readonly string HomeCare = "Home Care";
    }

    /// <summary>
    /// Energy is const and HomeCare is static readonly. Only a const can be a switch case label or
    /// an attribute argument, so HomeCare can only be compared with an if test or Equals.
    /// </summary>
    class LifeServiceCode
    {
        internal const string Energy = "PUBLIC_DR";
        internal static readonly string HomeCare = "HCW";
    }

    /// <summary>
    /// All four are const, so they can be switch case labels when branching on a sub device type
    /// string.
    /// </summary>
    class SubDeviceTypeKey
    {
        internal const string Camera = "oic.d.camera";
        internal const string RingDoorbell = "x.com.st.d.doorbell";
        internal const string Refrigerator = "oic.d.refrigerator";
        internal const string Hub = "x.com.st.d.hub";
    }

    /// <summary>
    /// Same is 0 and Different is 1. These are static readonly, not const, so they cannot be switch
    /// case labels and must be compared with ==.
    /// </summary>
    class CompareToResult
    {
        internal static readonly int Same = 0;
        internal static readonly int Different = 1;
    }

    /// <summary>
    /// Manual holds the text "manual".
    /// </summary>
    class IrDetectionType
    {
        internal static readonly string Manual = "manual";
    }

    /// <summary>
    /// Unlike the other key classes these fields are public static readonly. They can be compared
    /// with a device type string but cannot be case labels.
    /// </summary>
    class IrOCfDeviceTypeString
    {
        public static readonly string AirConditioner = "oic.d.airconditioner";
        public static readonly string Fan = "oic.d.fan";
        public static readonly string AirPurifier = "oic.d.airpurifier";
        public static readonly string Humidifier = "x.com.st.d.humidifier";
        public static readonly string RobotVacuumCleaner = "oic.d.robotcleaner";
    }

    /// <summary>
    /// Payload for a per-device property result: the Error outcome, the id of the device it applies
    /// to, and the returned properties.
    /// </summary>
    class PropertyResultArgs : EventArgs
    {
        public Error Result { get; set; }
        public string DeviceId { get; set; }
        public PropertyList PropertyList { get; set; }
    }

    /// <summary>
    /// Payload for a notification that comes with a service name.
    /// </summary>
    class ServiceNotificationArgs : EventArgs
    {
        public string ServiceName { get; set; }
        public PropertyList PropertyList { get; set; }
    }

    /// <summary>
    /// Payload for a notification that carries only its property list.
    /// </summary>
    class NotificationArgs : EventArgs
    {
        public PropertyList PropertyList { get; set; }
    }
    /// <summary>
    /// Payload for a single discovered endpoint, with the discovery outcome and the service that
    /// reported it.
    /// </summary>
    class DeviceArgs : EventArgs
    {
        public string ServiceName { get; set; }
        public EndpointDiscoveryResult Result { get; set; }
        public Endpoint Endpoint { get; set; }
    }

    /// <summary>
    /// Same shape as DeviceArgs but carries a list of endpoints.
    /// </summary>
    class DeviceListArgs : EventArgs
    {
        public string ServiceName { get; set; }
        public EndpointDiscoveryResult Result { get; set; }
        public List<Endpoint> EndpointList { get; set; }
    }

    /// <summary>
    /// Payload for a request result: the Error outcome plus the returned properties.
    /// </summary>
    class RequestResultArgs : EventArgs
    {
        public Error Result { get; set; }
        public PropertyList PropertyList { get; set; }
    }

    /// <summary>
    /// Payload for a plugin load, named by PluginName, with its PluginLoadResult.
    /// </summary>
    class PluginArgs : EventArgs
    {
        public string PluginName { get; set; }
        public PluginLoadResult Result { get; set; }
    }

    /// <summary>
    /// AddedArgs and UpdatedArgs hold whatever list is assigned, by reference, so a handler that
    /// changes the list changes the same List object the sender holds.
    /// </summary>
    class AddedArgs<T> : EventArgs
    {
        public List<T> AddedList { get; set; }
    }

    class UpdatedArgs<T> : EventArgs
    {
        public List<T> UpdatedList { get; set; }
    }

    /// <summary>
    /// Removed items are given only as string ids, not as full objects as in AddedArgs and
    /// UpdatedArgs.
    /// </summary>
    class RemovedArgs : EventArgs
    {
        public List<string> RemovedList { get; set; }
    }

    class DiscoveredArgs : EventArgs
    {
        public StDataParam DataParam { get; set; }
    }

    /// <summary>
    /// Found devices keyed by string in a Dictionary, so each key maps to one device.
    /// </summary>
    class DevicesDiscoveredArgs<T> : EventArgs
    {
        public Dictionary<string, T> Devices { get; set; }
    }

    /// <summary>
    /// The constructor is the only way to build this type, and it sets Device. The setter stays
    /// public, so a handler can still replace it.
    /// </summary>
    class DeviceDiscoveredArgs<T> : EventArgs
    {
        public DeviceDiscoveredArgs(T device)
        {
            Device = device;
        }

        public T Device { get; set; }
    }

    /// <summary>
    /// Carries only the id of the removed device, set through the required constructor argument.
    /// </summary>
    class SingleDeviceRemovedArgs : EventArgs
    {
        public SingleDeviceRemovedArgs(string id)
        {
            Id = id;
        }

        public string Id { get; set; }
    }

    class DeviceStateUpdatedArgs : EventArgs
    {
        public string ServiceName { get; set; }
        public PropertyList PropertyList { get; set; }
    }

    class SignInChangedArgs : EventArgs
    {
        public bool IsSignIn { get; set; }
    }

    /// <summary>
    /// FavoritesDiscoveredArgs and LifesDiscoveredArgs pair a location id with the items found for
    /// it, keyed by string.
    /// </summary>
    class FavoritesDiscoveredArgs : EventArgs
    {
        public string LocationId { get; set; }
        public Dictionary<string, IFavorite> Favorites { get; set; }
    }

    class LifesDiscoveredArgs : EventArgs
    {
        public string LocationId { get; set; }
        public Dictionary<string, ILife> Lifes { get; set; }
    }

    /// <summary>
    /// Every method forwards to the matching Tizen.Log level with ApiConfig.Instance.LogTag as the
    /// tag.
    /// </summary>
    static class Logger
    {
        /// <summary>
        /// The file, func and line parameters carry CallerFilePath, CallerMemberName and
        /// CallerLineNumber, so the compiler fills them with the call site. Callers pass only
        /// message; passing the others by hand would log wrong locations.
        /// </summary>
        public static void Verbose(string message,
            [global::System.Runtime.CompilerServices.CallerFilePath] string file = "",
            [global::System.Runtime.CompilerServices.CallerMemberName] string func = "",
            [global::System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            // ApiConfig.Instance.LogTag is read on every call, so a change to the tag applies to
            // the next message without any reset here.
            Tizen.Log.Verbose(ApiConfig.Instance.LogTag, message, file, func, line);
        }
        public static void Debug(string message,
            [global::System.Runtime.CompilerServices.CallerFilePath] string file = "",
            [global::System.Runtime.CompilerServices.CallerMemberName] string func = "",
            [global::System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            Tizen.Log.Debug(ApiConfig.Instance.LogTag, message, file, func, line);
        }
        public static void Info(string message,
            [global::System.Runtime.CompilerServices.CallerFilePath] string file = "",
            [global::System.Runtime.CompilerServices.CallerMemberName] string func = "",
            [global::System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            Tizen.Log.Info(ApiConfig.Instance.LogTag, message, file, func, line);
        }
        public static void Warn(string message,
            [global::System.Runtime.CompilerServices.CallerFilePath] string file = "",
            [global::System.Runtime.CompilerServices.CallerMemberName] string func = "",
            [global::System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            Tizen.Log.Warn(ApiConfig.Instance.LogTag, message, file, func, line);
        }
        public static void Error(string message,
            [global::System.Runtime.CompilerServices.CallerFilePath] string file = "",
            [global::System.Runtime.CompilerServices.CallerMemberName] string func = "",
            [global::System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            Tizen.Log.Error(ApiConfig.Instance.LogTag, message, file, func, line);
        }
        public static void Fatal(string message,
            [global::System.Runtime.CompilerServices.CallerFilePath] string file = "",
            [global::System.Runtime.CompilerServices.CallerMemberName] string func = "",
            [global::System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            Tizen.Log.Fatal(ApiConfig.Instance.LogTag, message, file, func, line);
        }
    }

    /// <summary>
    /// Same levels and caller-info parameters as Logger, but each message is first prefixed with
    /// ApiConfig.Instance.Details in square brackets.
    /// </summary>
    static class DetailLogger
    {

        public static void Verbose(string message,
            [global::System.Runtime.CompilerServices.CallerFilePath] string file = "",
            [global::System.Runtime.CompilerServices.CallerMemberName] string func = "",
            [global::System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            // Builds the prefixed text. For example, if Details were "tv" and message "start", the
            // logged text is "[tv] start". Reassigning the parameter affects only this call's copy
            // of the string.
            message = string.Format("[{0}] {1}", ApiConfig.Instance.Details, message);
            Tizen.Log.Verbose(ApiConfig.Instance.LogTag, message, file, func, line);
        }
        public static void Debug(string message,
            [global::System.Runtime.CompilerServices.CallerFilePath] string file = "",
            [global::System.Runtime.CompilerServices.CallerMemberName] string func = "",
            [global::System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            message = string.Format("[{0}] {1}", ApiConfig.Instance.Details, message);
            Tizen.Log.Debug(ApiConfig.Instance.LogTag, message, file, func, line);
        }
        public static void Info(string message,
            [global::System.Runtime.CompilerServices.CallerFilePath] string file = "",
            [global::System.Runtime.CompilerServices.CallerMemberName] string func = "",
            [global::System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            message = string.Format("[{0}] {1}", ApiConfig.Instance.Details, message);
            Tizen.Log.Info(ApiConfig.Instance.LogTag, message, file, func, line);
        }
        public static void Warn(string message,
            [global::System.Runtime.CompilerServices.CallerFilePath] string file = "",
            [global::System.Runtime.CompilerServices.CallerMemberName] string func = "",
            [global::System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            message = string.Format("[{0}] {1}", ApiConfig.Instance.Details, message);
            Tizen.Log.Warn(ApiConfig.Instance.LogTag, message, file, func, line);
        }
        public static void Error(string message,
            [global::System.Runtime.CompilerServices.CallerFilePath] string file = "",
            [global::System.Runtime.CompilerServices.CallerMemberName] string func = "",
            [global::System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            message = string.Format("[{0}] {1}", ApiConfig.Instance.Details, message);
            Tizen.Log.Error(ApiConfig.Instance.LogTag, message, file, func, line);
        }
        public static void Fatal(string message,
            [global::System.Runtime.CompilerServices.CallerFilePath] string file = "",
            [global::System.Runtime.CompilerServices.CallerMemberName] string func = "",
            [global::System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            message = string.Format("[{0}] {1}", ApiConfig.Instance.Details, message);
            Tizen.Log.Fatal(ApiConfig.Instance.LogTag, message, file, func, line);
        }
    }

    /// <summary>
    /// IrDeviceInfo keeps DeviceType as the IrDeviceType type, while BlastIrParam and
    /// GetManualBrandsParam take the device type as a string.
    /// </summary>
    class IrDeviceInfo
    {
        public IrControlState ControlState { get; set; }
        public int Index { get; set; }
        public string Codeset { get; set; }
        public string Name { get; set; }
        public IrDeviceType DeviceType { get; set; }

        public override string ToString()
        {
            // The doubled braces in the interpolated string become literal braces. For example,
            // with Index 3 and Name "tv", the text is "{ControlState:..., Index:3, Codeset:...,
            // Name:tv, DeviceType:...}".
            return $"{{ControlState:{ControlState}, Index:{Index}, Codeset:{Codeset}, Name:{Name}, DeviceType:{DeviceType}}}";
        }
    }

    /// <summary>
    /// Base of all request parameters: it carries the request name and the service that handles it.
    /// Subclasses set both through this constructor, so a new request type only passes its two
    /// names to base.
    /// </summary>
    class RequestParam
    {
        public RequestParam(string requestName, string serviceName)
        {
            RequestName = requestName;
            ServiceName = serviceName;
        }

        /// <summary>
        /// The setters are public, so both names can still be changed after construction.
        /// </summary>
        public string RequestName { get; set; }
        public string ServiceName { get; set; }
    }

    /// <summary>
    /// With parameterless constructors such as this one, DeviceId and ActionUrl stay null until the
    /// caller sets them, usually in an object initializer.
    /// </summary>
    class MainActionRequestParam : RequestParam
    {
        /// <summary>
        /// The service name passed here is the same one used by most requests in this file.
        /// SwitchSourceParam and the IR parameters pass other service names.
        /// </summary>
        public MainActionRequestParam()
            : base(SmartThingsPropertyName.DoMainAction, ServiceNames.SmartThings)
        {
        }
        public string DeviceId { get; set; }
        public string ActionUrl { get; set; }
    }

    class ChangeDeviceNameParam : RequestParam
    {
        public ChangeDeviceNameParam()
            : base(SmartThingsPropertyName.ChangeDeviceName, ServiceNames.SmartThings)
        {
        }
        public string DeviceId { get; set; }
        public string DeviceName { get; set; }
    }

    class DeleteDeviceParam : RequestParam
    {
        public DeleteDeviceParam()
            : base(SmartThingsPropertyName.DeleteDevice, ServiceNames.SmartThings)
        {
        }
        public string DeviceId { get; set; }
    }

    /// <summary>
    /// DevicesSize is a separate property and is not computed from DeviceIdList; the caller must
    /// set it to match the list.
    /// </summary>
    class MoveDevicesParam : RequestParam
    {
        public MoveDevicesParam()
            : base(SmartThingsPropertyName.MoveDevices, ServiceNames.SmartThings)
        {
        }
        public List<string> DeviceIdList { get; set; }
        public string LocationId { get; set; }
        public string RoomId { get; set; }
        public int DevicesSize { get; set; }
    }

    class CreateModeParam : RequestParam
    {
        public CreateModeParam()
            : base(SmartThingsPropertyName.CreateMode, ServiceNames.SmartThings)
        {
        }
        public string LocationId { get; set; }
        public string SceneJson { get; set; }
    }

    class DeleteModeParam : RequestParam
    {
        public DeleteModeParam()
            : base(SmartThingsPropertyName.DeleteMode, ServiceNames.SmartThings)
        {
        }
        public string LocationId { get; set; }
        public string SceneId { get; set; }
    }

    /// <summary>
    /// Unlike CreateModeParam and DeleteModeParam, this takes all its values in the constructor.
    /// The argument order is sceneId, locationId, sceneJson.
    /// </summary>
    class UpdateModeParam : RequestParam
    {
        public UpdateModeParam(string sceneId, string locationId, string sceneJson)
            : base(SmartThingsPropertyName.UpdateMode, ServiceNames.SmartThings)
        {
            SceneId = sceneId;
            LocationId = locationId;
            SceneJson = sceneJson;
        }
        public string LocationId { get; set; }
        public string SceneId { get; set; }
        public string SceneJson { get; set; }
    }

    /// <summary>
    /// The request name passed to base is ExecuteScene, not an "ExecuteMode" name, and Type holds
    /// the ModeType.
    /// </summary>
    class ExecuteModeParam : RequestParam
    {
        public ExecuteModeParam(string locationId, string sceneId, ModeType type)
            : base(SmartThingsPropertyName.ExecuteScene, ServiceNames.SmartThings)
        {
            LocationId = locationId;
            SceneId = sceneId;
            Type = type;
        }
        public string LocationId { get; set; }
        public string SceneId { get; set; }
        public ModeType Type { get; set; }
    }

    /// <summary>
    /// All three values are required by the constructor. Enable is a plain bool, so it defaults to
    /// nothing other than what the caller passes.
    /// </summary>
    class UpdateRoutineEnableStatusParam : RequestParam
    {
        public UpdateRoutineEnableStatusParam(string locationId, string routineId, bool enable)
            : base(SmartThingsPropertyName.UpdateRoutineEnableStatus, ServiceNames.SmartThings)
        {
            LocationId = locationId;
            RoutineId = routineId;
            Enable = enable;
        }
        public string LocationId { get; set; }
        public string RoutineId { get; set; }
        public bool Enable { get; set; }
    }

    class CreateRoomParam : RequestParam
    {
        public CreateRoomParam()
            : base(SmartThingsPropertyName.CreateRoom, ServiceNames.SmartThings)
        {
        }
        public string LocationId { get; set; }
        public string RoomName { get; set; }
    }

    class DeleteRoomParam : RequestParam
    {
        public DeleteRoomParam()
            : base(SmartThingsPropertyName.DeleteRoom, ServiceNames.SmartThings)
        {
        }
        public string LocationId { get; set; }
        public string RoomId { get; set; }
    }

    class ChangeRoomNameParam : RequestParam
    {
        public ChangeRoomNameParam()
            : base(SmartThingsPropertyName.ChangeRoomName, ServiceNames.SmartThings)
        {
        }
        public string LocationId { get; set; }
        public string RoomId { get; set; }
        public string RoomName { get; set; }
    }

    class CreateFavoriteParam : RequestParam
    {
        public CreateFavoriteParam()
            : base(SmartThingsPropertyName.CreateFavorite, ServiceNames.SmartThings)
        {
        }
        public string LocationId { get; set; }
        public string FavoriteInfo { get; set; }
    }

    class DeleteFavoriteParam : RequestParam
    {
        public DeleteFavoriteParam()
            : base(SmartThingsPropertyName.DeleteFavorite, ServiceNames.SmartThings)
        {
        }
        public string LocationId { get; set; }
        public string FavoriteId { get; set; }
    }

    /// <summary>
    /// ReplaceFavoriteParam takes both a device id list and FavoriteInfoArray as a single string,
    /// which the caller serializes beforehand.
    /// </summary>
    class ReplaceFavoriteParam : RequestParam
    {
        public ReplaceFavoriteParam()
            : base(SmartThingsPropertyName.ReplaceFavorite, ServiceNames.SmartThings)
        {
        }
        public List<string> DeviceIdList { get; set; }
        public string LocationId { get; set; }
        public string FavoriteInfoArray { get; set; }
    }

    class GetFavoriteListParam : RequestParam
    {
        public GetFavoriteListParam(string locationId)
            : base(SmartThingsPropertyName.GetFavoriteList, ServiceNames.SmartThings)
        {
            LocationId = locationId;
        }
        public string LocationId { get; set; }
    }

    class GetDeviceIconInfoParam : RequestParam
    {
        /// <summary>
        /// The optional argument defaults to an empty string, so constructing with no argument
        /// leaves DeviceId empty, not null.
        /// </summary>
        public GetDeviceIconInfoParam(string deviceId = "")
            : base(SmartThingsPropertyName.GetDeviceIconInfo, ServiceNames.SmartThings)
        {
            DeviceId = deviceId;
        }
        public string DeviceId { get; set; }
    }

    class GetSceneIconInfoParam : RequestParam
    {
        public GetSceneIconInfoParam()
            : base(SmartThingsPropertyName.GetSceneIconInfo, ServiceNames.SmartThings)
        {
        }
    }

    class GetFavoriteMigrationStatusParam : RequestParam
    {
        public GetFavoriteMigrationStatusParam(string locationId)
            : base(SmartThingsPropertyName.GetFavoriteMigrationStatus, ServiceNames.SmartThings)
        {
            LocationId = locationId;
        }
        public string LocationId { get; set; }
    }

    class GetHubInfoParam : RequestParam
    {
        public GetHubInfoParam()
            : base(SmartThingsPropertyName.GetHubInfo, ServiceNames.SmartThings)
        {
        }
    }

    class ResetHubDongleParam : RequestParam
    {
        public ResetHubDongleParam()
            : base(SmartThingsPropertyName.ResetDongle, ServiceNames.SmartThings)
        {
        }
    }

    /// <summary>
    /// LocationId and RoomId stay null until set. StopHubOnboardingParam carries no fields beyond
    /// the two names.
    /// </summary>
    class StartHubOnboardingParam : RequestParam
    {
        public StartHubOnboardingParam()
            : base(SmartThingsPropertyName.StartHubOnboarding, ServiceNames.SmartThings)
        {
        }
        public string LocationId { get; set; }
        public string RoomId { get; set; }
    }

    class StopHubOnboardingParam : RequestParam
    {
        public StopHubOnboardingParam()
            : base(SmartThingsPropertyName.StopHubOnboarding, ServiceNames.SmartThings)
        {
        }
    }

    class ResetHubParam : RequestParam
    {
        public ResetHubParam()
            : base(SmartThingsPropertyName.ResetHub, ServiceNames.SmartThings)
        {
        }
    }

    /// <summary>
    /// discoveryTime keeps its lower case name, and it is an int that stays 0 unless set.
    /// </summary>
    class StartHubDeviceDiscoveryParam : RequestParam
    {
        public StartHubDeviceDiscoveryParam()
            : base(SmartThingsPropertyName.StartHubDeviceDiscovery, ServiceNames.SmartThings)
        {
        }
        public string LocationId { get; set; }
        public string HubId { get; set; }
        public int discoveryTime { get; set; }
    }

    class StopHubDeviceDiscoveryParam : RequestParam
    {
        public StopHubDeviceDiscoveryParam()
            : base(SmartThingsPropertyName.StopHubDeviceDiscovery, ServiceNames.SmartThings)
        {
        }
        public string LocationId { get; set; }
        public string HubId { get; set; }
    }

    /// <summary>
    /// The constructor fills only LocationId. FavoriteMigrationStatusInfo must be set afterwards,
    /// otherwise it stays null.
    /// </summary>
    class SetFavoriteMigrationStatusParam : RequestParam
    {
        public SetFavoriteMigrationStatusParam(string locationId)
            : base(SmartThingsPropertyName.SetFavoriteMigrationStatus, ServiceNames.SmartThings)
        {
            LocationId = locationId;
        }
        public string LocationId { get; set; }
        public string FavoriteMigrationStatusInfo { get; set; }
    }

    class GetAvpCameraUrlRequestParam : RequestParam
    {
        public GetAvpCameraUrlRequestParam()
            : base(SmartThingsPropertyName.GetAvpCameraUrl, ServiceNames.SmartThings)
        {

        }
        public string DeviceId { get; set; }
    }

    class GetNoneAvpCameraUrlRequestParam : RequestParam
    {
        public GetNoneAvpCameraUrlRequestParam()
            : base(SmartThingsPropertyName.GetNoneAvpCameraUrl, ServiceNames.SmartThings)
        {
        }
        public string DeviceId { get; set; }
    }

    class GetRingDoorbellUrlRequestParam : RequestParam
    {
        public GetRingDoorbellUrlRequestParam()
            : base(SmartThingsPropertyName.GetRingDoorbellUrl, ServiceNames.SmartThings)
        {
        }
        public string DeviceId { get; set; }
    }

    class GetRefrigeratorInnerviewRequestParam : RequestParam
    {
        public GetRefrigeratorInnerviewRequestParam()
            : base(SmartThingsPropertyName.GetRefrigeratorInnerviewUrl, ServiceNames.SmartThings)
        {
        }
        public string DeviceId { get; set; }
    }

    class SetCameraNotificationParam : RequestParam
    {
        public SetCameraNotificationParam()
            : base(SmartThingsPropertyName.SetCameraNotification, ServiceNames.SmartThings)
        {
        }
        /// <summary>
        /// NotiType is an int that stays 0 unless set. UnsetCameraNotificationParam has the same
        /// two properties.
        /// </summary>
        public string DeviceId { get; set; }
        public int NotiType { get; set; }
    }

    class UnsetCameraNotificationParam : RequestParam
    {
        public UnsetCameraNotificationParam()
            : base(SmartThingsPropertyName.UnsetCameraNotification, ServiceNames.SmartThings)
        {
        }
        public string DeviceId { get; set; }
        public int NotiType { get; set; }
    }

    /// <summary>
    /// The constructor requires all four push values, in the order provider, registration id, app
    /// id, locale.
    /// </summary>
    class SetNotificationParam : RequestParam
    {
        public SetNotificationParam(string pushProvider, string pushRegId, string pushAppId, string locale)
            : base(SmartThingsPropertyName.SetThirdPartyNotification, ServiceNames.SmartThings)
        {
            PushProvider = pushProvider;
            PushRegId = pushRegId;
            PushAppId = pushAppId;
            Locale = locale;
        }
        public string PushProvider { get; set; }
        public string PushRegId { get; set; }
        public string PushAppId { get; set; }
        public string Locale { get; set; }
    }

    class SetNotificationStatusParam : RequestParam
    {
        public SetNotificationStatusParam()
            : base(SmartThingsPropertyName.SetThirdPartyNotificationStatus, ServiceNames.SmartThings)
        {
        }
        /// <summary>
        /// The blocked device ids are passed as one JSON string, built by the caller, not as a
        /// list.
        /// </summary>
        public string BlockDeviceIdsJson { get; set; }
    }

    class GetNotificationStatusParam : RequestParam
    {
        public GetNotificationStatusParam()
            : base(SmartThingsPropertyName.GetThirdPartyNotificationStatus, ServiceNames.SmartThings)
        {
        }
    }

    class GetLifesParam : RequestParam
    {
        public GetLifesParam(string locationId)
            : base(SmartThingsPropertyName.GetInstalledServiceAppInfo, ServiceNames.SmartThings)
        {
            LocationId = locationId;
        }
        public string LocationId { get; set; }
    }

    class GetEnergyInfoParam : RequestParam
    {
        public GetEnergyInfoParam(string installedAppId)
            : base(SmartThingsPropertyName.GetEnergyInfo, ServiceNames.SmartThings)
        {
            InstalledAppId = installedAppId;
        }
        public string InstalledAppId { get; set; }
    }

    /// <summary>
    /// Uses SourcePropertyName and ServiceNames.Source instead of the shared service name used by
    /// most requests in this file.
    /// </summary>
    class SwitchSourceParam : RequestParam
    {
        public SwitchSourceParam()
            : base(SourcePropertyName.SwitchSource, ServiceNames.Source)
        {
        }
        public string Uid { get; set; }
    }

    /// <summary>
    /// The IR requests from here on pass IrPropertyName names with ServiceNames.Ir and take their
    /// values in constructors.
    /// </summary>
    class RemoveIrDeviceParam : RequestParam
    {
        public RemoveIrDeviceParam(string codeset, int index)
            : base(IrPropertyName.RemoveDevice, ServiceNames.Ir)
        {
            Codeset = codeset;
            Index = index;
        }
        public string Codeset { get; set; }
        public int Index { get; set; }
    }

    class SetIrVisibilityParam : RequestParam
    {
        public SetIrVisibilityParam(string codeset, bool isVisible)
            : base(IrPropertyName.UpdateVisibility, ServiceNames.Ir)
        {
            Codeset = codeset;
            IsVisible = isVisible;
        }
        public bool IsVisible { get; set; }
        public string Codeset { get; set; }
    }

    class BlastIrParam : RequestParam
    {
        /// <summary>
        /// The argument order is codeset, deviceType, irCommand, which differs from the order the
        /// properties are declared.
        /// </summary>
        public BlastIrParam(string codeset, string deviceType, IrCommand irCommand)
            : base(IrPropertyName.IrCommand, ServiceNames.Ir)
        {
            Codeset = codeset;
            IrCommand = irCommand;
            DeviceType = deviceType;
        }
        public string Codeset { get; set; }
        public IrCommand IrCommand { get; set; }
        public string DeviceType { get; set; }
    }


    class GetAirconStateParam : RequestParam
    {
        public GetAirconStateParam(string codeset)
            : base(IrPropertyName.GetAirconState, ServiceNames.Ir)
        {
            Codeset = codeset;
        }
        public string Codeset { get; set; }
    }


    /// <summary>
    /// Wraps an IrDeviceParam as a whole instead of copying its fields into separate properties.
    /// </summary>
    class AddIrDeviceParam : RequestParam
    {
        public AddIrDeviceParam(IrDeviceParam param)
            : base(IrPropertyName.AddDevice, ServiceNames.Ir)
        {
            IrDeviceParam = param;
        }
        public IrDeviceParam IrDeviceParam { get; set; }
    }

    class GetManualBrandsParam : RequestParam
    {
        public GetManualBrandsParam(string deviceType)
            : base(IrPropertyName.GetManualBrands, ServiceNames.Ir)
        {
            IrDeviceType = deviceType;
        }
        /// <summary>
        /// The property is a string named IrDeviceType, the same as the IrDeviceType type. Inside
        /// this class the name means the property, not the type.
        /// </summary>
        public string IrDeviceType { get; set; }
    }
}
