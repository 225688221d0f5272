/*
 * Defines fixed text values in twelve internal classes, each holding only static readonly string
 * fields and no logic. The PropertyName classes hold values that read as operation or event
 * identifiers, and the Key classes hold values that read as field names. Several values recur
 * across classes, and letter case differs from group to group, so each value must be kept exactly
 * as written. Because the fields are static readonly rather than const, they are set during type
 * initialization and cannot serve as switch case labels or attribute arguments.
 */
namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// All six values are lowercase with no separators. The text does not always follow the field
    /// name: Ir holds "legacyir" and Source holds "sourcelist".
    /// </summary>
    internal class ServiceNames
    {
        internal static readonly string SmartThings = "smartthings";
        internal static readonly string Ir = "legacyir";
        internal static readonly string BT = "bt";
        internal static readonly string Ble = "ble";
        internal static readonly string Wifi = "wifi";
        internal static readonly string Source = "sourcelist";
    }

    /// <summary>
    /// Values join a prefix and a kind with a hyphen, unlike the underscores used in the property
    /// classes. Location is the odd entry: it holds "smartthings-dummy" rather than a location
    /// word. The four smartthings- values share a prefix that the ir-, wifi-, bt- and ble- values
    /// do not.
    /// </summary>
    internal class EndpointType
    {
        internal static readonly string Location = "smartthings-dummy";
        internal static readonly string Device = "smartthings-device";
        internal static readonly string Scene = "smartthings-scene";
        internal static readonly string Routine = "smartthings-routine";
        internal static readonly string Ir = "ir-device";
        internal static readonly string Wifi = "wifi-device";
        internal static readonly string Bt = "bt-device";
        internal static readonly string Ble = "ble-device";
    }

    /// <summary>
    /// Most values carry an st_ prefix. The third-party notification, sign-in, wifi locker,
    /// capability, command and locksmith entries do not, so the prefix cannot be added or stripped
    /// by rule.
    /// </summary>
    internal class SmartThingsPropertyName
    {
        internal static readonly string SendActiveUserEvent = "st_send_active_user_event";
        internal static readonly string DoMainAction = "st_do_main_action";
        internal static readonly string DeviceStateUpdated = "st_device_state_updated";
        /// <summary>
        /// The three Mode fields hold scene text (st_create_scene, st_delete_scene,
        /// st_update_scene), so the field names and their values use different words.
        /// </summary>
        internal static readonly string CreateMode = "st_create_scene";
        internal static readonly string DeleteMode = "st_delete_scene";
        internal static readonly string UpdateMode = "st_update_scene";
        internal static readonly string ExecuteScene = "st_execute_scene";
        internal static readonly string CreateRoutine = "st_create_routine";
        internal static readonly string UpdateRoutine = "st_update_routine";
        internal static readonly string DeleteRoutine = "st_delete_routine";
        internal static readonly string UpdateRoutineEnableStatus = "st_update_routine_enable_status";
        internal static readonly string CreateRoom = "st_create_room";
        /// <summary>
        /// DeleteRoom holds st_remove_room, and the matching PropertyKey.DeleteRoomResult likewise
        /// holds remove_room_result rather than a delete form.
        /// </summary>
        internal static readonly string DeleteRoom = "st_remove_room";
        internal static readonly string ChangeRoomName = "st_change_room_name";
        internal static readonly string MoveDevices = "st_move_devices";
        internal static readonly string DeleteDevice = "st_delete_device";
        internal static readonly string ChangeDeviceName = "st_change_device_name";
        internal static readonly string CreateFavorite = "st_create_favorite";
        internal static readonly string DeleteFavorite = "st_delete_favorite";
        /// <summary>
        /// ReplaceFavorite and GetFavoriteList both differ from their field names: the first adds
        /// _list to its text, while the second has none and holds st_get_favorite.
        /// </summary>
        internal static readonly string ReplaceFavorite = "st_replace_favorite_list";
        internal static readonly string GetFavoriteList = "st_get_favorite";
        internal static readonly string FavoriteUpdated = "st_favorite_updated";
        internal static readonly string SetThirdPartyNotification = "set_third_party_notification";
        internal static readonly string SetThirdPartyNotificationStatus = "set_third_party_notification_status";
        internal static readonly string GetThirdPartyNotificationStatus = "get_third_party_notification_status";
        internal static readonly string ThirdPartyNotificationStatusUpdated = "third_party_notification_status_updated";
        internal static readonly string GetHubInfo = "st_get_hub_info";
        internal static readonly string ResetDongle = "st_reset_dongle";
        internal static readonly string ResetHub = "st_reset_hub";
        internal static readonly string ResetHubResult = "st_reset_hub_result";
        internal static readonly string StartHubOnboarding = "st_start_hub_onboarding";
        internal static readonly string StopHubOnboarding = "st_stop_hub_onboarding";
        internal static readonly string HubOnboardingProgress = "st_hub_onboarding_progress";
        internal static readonly string StartHubDeviceDiscovery = "st_start_hub_device_discovery";
        internal static readonly string StopHubDeviceDiscovery = "st_stop_hub_device_discovery";
        internal static readonly string GetDeviceIconInfo = "st_get_device_icon_info";
        internal static readonly string GetSceneIconInfo = "st_get_scene_icon_info";
        internal static readonly string GetFavoriteMigrationStatus = "st_get_favorite_migration_status";
        /// <summary>
        /// SetFavoriteMigrationStatus holds an update value, not a set value, while its Get
        /// counterpart above holds a get value.
        /// </summary>
        internal static readonly string SetFavoriteMigrationStatus = "st_update_favorite_migration_status";
        internal static readonly string GetAvpCameraUrl = "st_get_avp_camera_url";
        internal static readonly string GetNoneAvpCameraUrl = "st_get_none_avp_camera_url";
        internal static readonly string GetRingDoorbellUrl = "st_get_ring_doorbell_url";
        internal static readonly string GetRefrigeratorInnerviewUrl = "st_get_refrigerator_innerview_url";
        internal static readonly string SignInStateChanged = "sign_in_state_changed";
        internal static readonly string SetCameraNotification = "st_set_camera_notification";
        internal static readonly string UnsetCameraNotification = "st_unset_camera_notification";
        internal static readonly string GetInstalledServiceAppInfo = "st_get_installed_service_app_info";
        internal static readonly string InstalledAppInfoUpdated = "st_installed_service_app_info_updated";
        internal static readonly string GetEnergyInfo = "st_get_energy_info";
        internal static readonly string EnergyInfoUpdated = "st_energy_info_updated";
        internal static readonly string OnboardIrDevice = "st_onboard_ir_device";
        internal static readonly string GetWifiLockerUserSetting = "get_wifi_locker_user_setting";
        internal static readonly string SetWifiLockerUserSetting = "set_wifi_locker_user_setting";
        internal static readonly string GetCapabilityStatus = "get_capability_status";
        internal static readonly string ExecuteCommand = "execute_command";
        internal static readonly string CreateLocksmithKeyValue = "create_locksmith_key_value";
        internal static readonly string GetLocksmithKeyValue = "get_locksmith_key_value";
        internal static readonly string UpdateLocksmithKeyValue = "update_locksmith_key_value";
        internal static readonly string DeleteLocksmithKeyValue = "delete_locksmith_key_value";
        internal static readonly string SetServerEnv = "st_set_server_env";
    }

    /// <summary>
    /// These are plain snake_case values with neither an ir nor an st_ prefix. IrCommand holds the
    /// same text as IrPropertyKey.IrCommand, so one string serves both as a name and as a key.
    /// </summary>
    internal class IrPropertyName
    {
        internal static readonly string AddDevice = "add_device";
        internal static readonly string RemoveDevice = "remove_device";
        internal static readonly string GetManualDeviceTypes = "get_manual_device_types";
        internal static readonly string GetManualBrands = "get_manual_brands";
        internal static readonly string GetManualDevices = "get_manual_devices";
        internal static readonly string UpdateVisibility = "update_visibility";
        internal static readonly string IrCommand = "ir_command";
        internal static readonly string GetAirconState = "get_aircon_state";
    }

    internal class IrPropertyKey
    {
        internal static readonly string AirconState = "aircon_state";
        internal static readonly string Visible = "visible";
        internal static readonly string IrCommand = "ir_command";
        internal static readonly string Codeset = "codeset";
        internal static readonly string DeviceType = "device_type";
        internal static readonly string Brand = "brand";
        /// <summary>
        /// Name holds device_name, the same text as BtPropertyKey.DeviceName and
        /// PropertyKey.DeviceName.
        /// </summary>
        internal static readonly string Name = "device_name";
        internal static readonly string DetectionType = "detection_type";
        internal static readonly string ControlState = "control_state";
        internal static readonly string DeviceIndex = "device_index";
	/// <summary>
	/// ManualDeviceTypes, ManualBrands and ManualDevices hold the three get_manual_ values from
	/// IrPropertyName with the get_ prefix removed.
	/// </summary>
	internal static readonly string ManualDeviceTypes = "manual_device_types";
        internal static readonly string ManualBrands = "manual_brands";
        internal static readonly string ManualDevices = "manual_devices";
        internal static readonly string DisplayName = "display_name";
        internal static readonly string ParentId = "parent_id";
       
    }

    /// <summary>
    /// Unlike most property classes, these values are upper case with underscores. Comparisons with
    /// == or string.Equals are case-sensitive by default, so the casing must match exactly.
    /// </summary>
    internal class SourcePropertyName
    {
        internal static readonly string Disconnected = "DEVICE_DISCONNECT";
        internal static readonly string SwitchSource = "SWITCH_SOURCE";
        internal static readonly string NameChanged = "NAME_CHANGED";
        internal static readonly string PowerStateChanged = "POWER_STATE_CHANGED";
        internal static readonly string IconUrlChanged = "ICON_URL_CHANGED";
        internal static readonly string ConnStateChanged = "CONN_STATE_CHANGED";
    }

    internal class SourcePropertyKey
    {
        /// <summary>
        /// DeviceId is lowercase and has the same text as PropertyKey.DeviceId, while the other
        /// keys here are upper case or mixed.
        /// </summary>
        internal static readonly string DeviceId = "device_id";
        internal static readonly string Uid = "UID";
        internal static readonly string Event = "EVENT";
        internal static readonly string Name = "NAME";
        internal static readonly string PowerState = "POWER_STATE";
        /// <summary>
        /// IconPath holds the mixed-case IconUrl, so the field name and its value differ in both
        /// word and case.
        /// </summary>
        internal static readonly string IconPath = "IconUrl";
        internal static readonly string ConnState = "CONN_STATE";
    }

    /// <summary>
    /// Values are upper case except ConnectionUpdated, which holds the lowercase
    /// bt_conn_change_event. The four connect and disconnect values share a DG_ prefix that the
    /// bond-related values lack.
    /// </summary>
    internal class BtPropertyName
    {
        internal static readonly string ConnectHid = "DG_CONNECT_BT_HID";
        internal static readonly string DisconnectHid = "DG_DISCONNECT_BT_HID";
        internal static readonly string ConnectAudio = "DG_CONNECT_BT_AUDIO";
        internal static readonly string DisconnectAudio = "DG_DISCONNECT_BT_AUDIO";
        internal static readonly string RemoveBond = "REMOVE_BOND";
        internal static readonly string ConnectionUpdated = "bt_conn_change_event";
        internal static readonly string DeviceBondCreated = "BT_DEVICE_BOND_CREATED";
        internal static readonly string DeviceBondDestroyed = "BT_DEVICE_BOND_DESTROYED";
    }

    internal class BtPropertyKey
    {
        /// <summary>
        /// DeviceMac and Mac hold different text (device_mac and btmac), so the choice of field
        /// decides the key.
        /// </summary>
        internal static readonly string DeviceMac = "device_mac";
        internal static readonly string DeviceName = "device_name";
        internal static readonly string ProfileType = "prof_type";
        internal static readonly string ConnectionStatus = "conn_status";
        internal static readonly string BondStatus = "bond_status";
        /// <summary>
        /// Result holds the same text as PropertyKey.Result, while PropertyKey.ResultValue is a
        /// separate value, result_value.
        /// </summary>
        internal static readonly string Result = "result";
        internal static readonly string AudioProfile = "audio_profile";
        internal static readonly string Mac = "btmac";
    }

    /// <summary>
    /// This is the largest group. Some values repeat text from other classes, such as DeviceId,
    /// DeviceName, LocationId and FavoriteId. Most hub entries carry an st_hub_ prefix;
    /// ResetHubResultData is an exception.
    /// </summary>
    internal class PropertyKey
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
        /// RoutineEnable holds the bare word enable, with no routine prefix, unlike RoutineId and
        /// RoutineJson.
        /// </summary>
        internal static readonly string RoutineEnable = "enable";
        internal static readonly string RoutineJson = "routine_json";
        internal static readonly string ResultValue = "result_value";
        internal static readonly string FavoriteId = "favorite_id";
        internal static readonly string FavoriteInfoArray = "favorite_info_array";  /* for get_favorite */
        internal static readonly string FavoriteInfo = "favorite_info";  /* for create_favorite */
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
        internal static readonly string ResetHubResultData = "st_reset_hub_result_data";
        internal static readonly string HubAgentInstallStarted = "st_hub_agent_install_started";
        /// <summary>
        /// Holds st_hub_progress, which differs from SmartThingsPropertyName.HubOnboardingProgress
        /// (st_hub_onboarding_progress) even though the two fields share a name.
        /// </summary>
        internal static readonly string HubOnboardingProgress = "st_hub_progress";
        internal static readonly string HubOnboardingSuccessData = "st_hub_onboarding_success_data";
        internal static readonly string HubDiscoveryTimeout = "st_hub_discovery_timeout";
        internal static readonly string Result = "result";
        internal static readonly string CameraNotificationType = "camera_notification_type";
        internal static readonly string PushProvider = "push_provider";
        internal static readonly string PushRegId = "push_reg_id";
        internal static readonly string PushAppId = "push_app_id";
        internal static readonly string Locale = "locale";
        internal static readonly string Status = "status";
        internal static readonly string BlockDeviceIds = "block_device_ids";
        internal static readonly string DevicesSize = "devices_size";
        internal static readonly string MoveDevicesResult = "move_devices_result";
        internal static readonly string ChangeDeviceNameResult = "change_device_name_result";
        internal static readonly string InstalledAppId = "installed_app_id";
        internal static readonly string EnergyInfoJson = "energy_info_json";
        internal static readonly string CreateFavoriteResult = "create_favorite_result";
        internal static readonly string DeleteFavoriteResult = "delete_favorite_result";
        internal static readonly string CreateRoomResult = "create_room_result";
        /// <summary>
        /// DeleteRoomResult holds remove_room_result, matching the remove wording of
        /// SmartThingsPropertyName.DeleteRoom rather than its field name.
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
    }
    /// <summary>
    /// FavoriteId and LocationId hold the same text as the PropertyKey fields of the same names.
    /// </summary>
    internal class FavoriteKey
    {
        internal static readonly string FavoriteId = "favorite_id";
        internal static readonly string LocationId = "location_id";
        internal static readonly string MemberId = "member_id";
        internal static readonly string MemberType = "member_type";
        internal static readonly string CreateDate = "create_date";
        internal static readonly string LastUpdateDate = "last_update_date";
        internal static readonly string Order = "order";
        /// <summary>
        /// Holds camelCase memberId, unlike MemberId's member_id, so the two are not
        /// interchangeable.
        /// </summary>
        internal static readonly string MemberIdForCreate = "memberId";
    }

    /// <summary>
    /// Mixes snake_case (the result and location keys) with camelCase (isMigrated, lastUpdatedDate,
    /// deviceModel). LastUpdatedDate also differs from FavoriteKey.LastUpdateDate, which holds
    /// last_update_date.
    /// </summary>
    internal class FavoriteMigrationStatusKey
    {
        internal static readonly string GetFavoriteMigrationStatusResult = "get_favorite_migration_status_result";
        internal static readonly string LocationId = "location_id";
        internal static readonly string IsMigrated = "isMigrated";
        internal static readonly string LastUpdatedDate = "lastUpdatedDate";
        internal static readonly string DeviceModel = "deviceModel";
    }
}
