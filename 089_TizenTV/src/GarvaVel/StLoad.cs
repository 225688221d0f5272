/*
 * Defines the fixed string vocabulary for the native service layer. It covers service names for
 * plugin and request calls, endpoint type tags, and request names and property keys for
 * SmartThings, IR, the source list and Bluetooth. A small struct pairs a string with an explicit
 * size. The values are the strings actually sent or matched, so editing one changes behavior,
 * while member names exist only for C#; several names and values differ. Members declared const
 * are compiled into the code that uses them and can serve as switch case labels, while static
 * readonly ones are read at run time.
 */
using Tizen.Messaging.Push;
using Tizen.Applications.Notification;
using Tizen.TV.GarvaVel;

namespace Tizen.TV.GarvaVel
{
    //Pointer to STRING(SIZED ARRAY)
    internal struct string_t
    {
        /// <summary>
        /// Stores the size exactly as given; nothing compares it with the string's length.
        /// </summary>
        internal string_t(string st, uint sz)
        {
            this.str = st;
            this.size = sz;
        }
        /// <summary>
        /// The int is cast in the default unchecked context, so a negative size wraps: -1 becomes
        /// 4294967295.
        /// </summary>
        internal string_t(string st, int sz)
        {
            this.str = st;
            this.size = (uint)sz;
        }

        internal string str;
        internal uint size;
    }
    /// <summary>
    /// Identifiers handed to plugin load and request calls, as Client does with SmartThings. The
    /// lowercase spellings are what the service layer receives.
    /// </summary>
    internal class ServiceNames
    {
        internal const string SmartThings = "smartthings";
        internal const string Ir = "legacyir";
        internal const string BT = "bt";
        internal const string Ble = "ble";
        internal const string Wifi = "wifi";
        internal const string Source = "sourcelist";
    }
    /// <summary>
    /// Tag strings for kinds of endpoint. Device and the four -device tags differ only in their
    /// prefix, so code telling them apart has to compare the whole string.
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
    /// Request and event names for the SmartThings service. GetAccessTokenUid, the last entry, is
    /// the one Client sends to fetch the token and uid.
    /// </summary>
    internal class SmartThingsPropertyName
    {
        internal static readonly string SendActiveUserEvent = "st_send_active_user_event";
        internal static readonly string DoMainAction = "st_do_main_action";
        /// <summary>
        /// Declared const, unlike most of its neighbors, so it can be used as a case label when
        /// matching incoming event names.
        /// </summary>
        internal const string DeviceStateUpdated = "st_device_state_updated";
        /// <summary>
        /// The Mode members carry scene strings; the value, not the member name, is what is sent.
        /// </summary>
        internal static readonly string CreateMode = "st_create_scene";
        internal static readonly string DeleteMode = "st_delete_scene";
        internal const string UpdateMode = "st_update_scene";
        internal static readonly string ExecuteScene = "st_execute_scene";
        internal static readonly string CreateRoutine = "st_create_routine";
        internal const string UpdateRoutine = "st_update_routine";
        internal static readonly string DeleteRoutine = "st_delete_routine";
        internal static readonly string UpdateRoutineEnableStatus = "st_update_routine_enable_status";
        internal static readonly string CreateRoom = "st_create_room";
        /// <summary>
        /// The value says remove where the member name says Delete; keep the string exactly as
        /// written.
        /// </summary>
        internal static readonly string DeleteRoom = "st_remove_room";
        internal static readonly string ChangeRoomName = "st_change_room_name";
        internal static readonly string MoveDevices = "st_move_devices";
        internal static readonly string DeleteDevice = "st_delete_device";
        internal static readonly string ChangeDeviceName = "st_change_device_name";
        internal static readonly string CreateFavorite = "st_create_favorite";
        internal static readonly string DeleteFavorite = "st_delete_favorite";
        internal static readonly string ReplaceFavorite = "st_replace_favorite_list";
        internal static readonly string GetFavoriteList = "st_get_favorite";
        internal static readonly string FavoriteUpdated = "st_favorite_updated";
        /// <summary>
        /// These four lack the st_ prefix that most SmartThings names carry, so no prefix rule can
        /// produce them.
        /// </summary>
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
        internal static readonly string SetFavoriteMigrationStatus = "st_update_favorite_migration_status";
        internal static readonly string GetAvpCameraUrl = "st_get_avp_camera_url";
        internal static readonly string GetNoneAvpCameraUrl = "st_get_none_avp_camera_url";
        internal static readonly string GetRingDoorbellUrl = "st_get_ring_doorbell_url";
        internal static readonly string GetRefrigeratorInnerviewUrl = "st_get_refrigerator_innerview_url";
        internal static readonly string SignInStateChanged = "sign_in_state_changed";
        internal static readonly string SetCameraNotification = "st_set_camera_notification";
        internal static readonly string UnsetCameraNotification = "st_unset_camera_notification";
        internal static readonly string GetInstalledServiceAppInfo = "st_get_installed_service_app_info";
        internal const string InstalledAppInfoUpdated = "st_installed_service_app_info_updated";
        internal static readonly string GetEnergyInfo = "st_get_energy_info";
        internal const string EnergyInfoUpdated = "st_energy_info_updated";
        internal static readonly string OnboardIrDevice = "st_onboard_ir_device";
        /// <summary>
        /// The wifi-locker, capability, command and locksmith names also lack the st_ prefix;
        /// SetServerEnv and GetAccessTokenUid return to it.
        /// </summary>
        internal static readonly string GetWifiLockerUserSetting = "get_wifi_locker_user_setting";
        internal static readonly string SetWifiLockerUserSetting = "set_wifi_locker_user_setting";
        internal static readonly string GetCapabilityStatus = "get_capability_status";
        internal static readonly string ExecuteCommand = "execute_command";
        internal static readonly string CreateLocksmithKeyValue = "create_locksmith_key_value";
        internal static readonly string GetLocksmithKeyValue = "get_locksmith_key_value";
        internal static readonly string UpdateLocksmithKeyValue = "update_locksmith_key_value";
        internal static readonly string DeleteLocksmithKeyValue = "delete_locksmith_key_value";
        internal static readonly string SetServerEnv = "st_set_server_env";
        internal static readonly string GetAccessTokenUid = "st_get_accesstoken_uid";
    }

    /// <summary>
    /// IR service request names. IrCommand has the same value, ir_command, as
    /// IrPropertyKey.IrCommand, so one string serves as both a request name and a key.
    /// </summary>
    internal class IrPropertyName
    {
        internal static readonly string AddDevice = "add_device";
        internal static readonly string RemoveDevice = "remove_device";
        internal static readonly string GetManualDeviceTypes = "get_manual_device_types";
        internal static readonly string GetManualBrands = "get_manual_brands";
        internal static readonly string GetManualDevices = "get_manual_devices";
        internal const string UpdateVisibility = "update_visibility";
        internal static readonly string IrCommand = "ir_command";
        internal static readonly string GetAirconState = "get_aircon_state";
    }

    /// <summary>
    /// Keys for IR request and response lists. Name maps to device_name, the same string as
    /// BtPropertyKey.DeviceName.
    /// </summary>
    internal class IrPropertyKey
    {
        internal static readonly string AirconState = "aircon_state";
        internal static readonly string Visible = "visible";
        internal static readonly string IrCommand = "ir_command";
        internal static readonly string Codeset = "codeset";
        internal static readonly string DeviceType = "device_type";
        internal static readonly string Brand = "brand";
        internal static readonly string Name = "device_name";
        internal static readonly string DetectionType = "detection_type";
        internal static readonly string ControlState = "control_state";
        internal static readonly string DeviceIndex = "device_index";
        internal static readonly string ManualDeviceTypes = "manual_device_types";
        internal static readonly string ManualBrands = "manual_brands";
        internal static readonly string ManualDevices = "manual_devices";
        internal static readonly string DisplayName = "display_name";
        internal static readonly string ParentId = "parent_id";
    }

    /// <summary>
    /// Source-list event and command names, in upper case unlike the SmartThings set. The four
    /// const members are change events that can serve as case labels.
    /// </summary>
    internal class SourcePropertyName
    {
        internal static readonly string Disconnected = "DEVICE_DISCONNECT";
        internal static readonly string SwitchSource = "SWITCH_SOURCE";
        internal const string NameChanged = "NAME_CHANGED";
        internal const string PowerStateChanged = "POWER_STATE_CHANGED";
        internal const string IconUrlChanged = "ICON_URL_CHANGED";
        internal const string ConnStateChanged = "CONN_STATE_CHANGED";
    }

    /// <summary>
    /// Keys for source-list properties. IconPath holds the string IconUrl, and DeviceId is the only
    /// lowercase key here.
    /// </summary>
    internal class SourcePropertyKey
    {
        internal static readonly string DeviceId = "device_id";
        internal static readonly string Uid = "UID";
        internal static readonly string Event = "EVENT";
        internal static readonly string Name = "NAME";
        internal static readonly string PowerState = "POWER_STATE";
        internal static readonly string IconPath = "IconUrl";
        internal static readonly string ConnState = "CONN_STATE";
    }

    /// <summary>
    /// Bluetooth command and event names. ConnectionUpdated is lowercase while the rest are upper
    /// case, so each must be copied exactly.
    /// </summary>
    internal class BtPropertyName
    {
        internal static readonly string ConnectHid = "DG_CONNECT_BT_HID";
        internal static readonly string DisconnectHid = "DG_DISCONNECT_BT_HID";
        internal static readonly string ConnectAudio = "DG_CONNECT_BT_AUDIO";
        internal static readonly string DisconnectAudio = "DG_DISCONNECT_BT_AUDIO";
        internal static readonly string RemoveBond = "REMOVE_BOND";
        internal const string ConnectionUpdated = "bt_conn_change_event";
        internal const string DeviceBondCreated = "BT_DEVICE_BOND_CREATED";
        internal const string DeviceBondDestroyed = "BT_DEVICE_BOND_DESTROYED";
    }

    /// <summary>
    /// Bluetooth property keys. DeviceMac and Mac hold different strings, device_mac and btmac, so
    /// one cannot stand in for the other.
    /// </summary>
    internal class BtPropertyKey
    {
        internal static readonly string DeviceMac = "device_mac";
        internal static readonly string DeviceName = "device_name";
        internal static readonly string ProfileType = "prof_type";
        internal static readonly string ConnectionStatus = "conn_status";
        internal static readonly string BondStatus = "bond_status";
        internal static readonly string Result = "result";
        internal static readonly string AudioProfile = "audio_profile";
        internal static readonly string Mac = "btmac";
    }
}
