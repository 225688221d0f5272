using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// StringEnumConverter writes member names, not numbers. Renaming a member changes the
    /// serialised text and breaks stored or exchanged data.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum OnboardingType { IrDevice }
    [Flags][JsonConverter(typeof(StringEnumConverter))]
    public enum IrDeviceType { AirConditioner, Fan, AirPurifier, Humidifier, RobotVacuumCleaner }
    [JsonConverter(typeof(StringEnumConverter))]
    public enum InvokeType { NoInvoke, Invoke, Deferred, None = NoInvoke, Skip = NoInvoke, Nothingchanged = NoInvoke }
    /// <summary>
    /// The explicit powers of two let states combine, for example DualPower|NoWind = 5. Default = 0
    /// means no state bit is set.
    /// </summary>
    [Flags][JsonConverter(typeof(StringEnumConverter))]
    public enum IrControlState { Default = 0, DualPower = 1, DualFanSpeed = 2, NoWind = 4, NoPower = 8}
    [JsonConverter(typeof(StringEnumConverter))]
    public enum IrCommand
    {
        PowerToggle, PowerOff, PowerOn, FanSpeedChange, TimerChange, FanUp, FanDown, FanRotation, AutoClean, TemperatureDown, TemperatureUp, ModeChange, Max,
        // The commands the IR partial app (128) sends, by the names it sends them under.
        POWER, ON, OFF, PLUS, MINUS, UP, DOWN, FAN_UP, ETC, ICE, CAJAN_START_STOP,
    }
    [Flags][JsonConverter(typeof(StringEnumConverter))]
    public enum PiperCategory { Dashboard, Menu, ServicePlugin, SmartApp, Automation, Recipe, Scene, Rooms, Member
            , History, Devices, Location, Settings, Notices, HowToUse, Recommendation, SmartThingsKit, AndroidAuto
            , SmartThingsApp, TvSmartThingsApp, AppLaunch,
            // Names the IoT apps (071, 087) use.
            feature,
            view }
    [Flags][JsonConverter(typeof(StringEnumConverter))]
    public enum PiperAction { Add, Delete, Manager, Edit, TurnOn, TurnOff, ToggleOn, ToggleOff
            , Cancel, Close, Save, Back, ItemClick
            , NotificationClick, NotificationDismiss
            , RecommendationClick, RecoomendationDismiss, ChangeValue
            , RecommendationImpression, RecommendationNoAction, DeviceSetting, DeviceControl, ExecuteConfiguration
            , PpAgreement, Open, GeneralLaunch, Preset, OnboardingDone, DeviceView
            , Notification, Recommendation,
            // Names the IoT apps (071, 087) use for the logs they send: the active user is an app
            // launch, a list selection a device control, a selected card a recommendation, a
            // card shown a preset, a list shown a device view.
            SetActiveUser = GeneralLaunch,
            list_selected = DeviceControl,
            card_selected = Recommendation,
            card_on = Preset,
            list_on = DeviceView,
            notification_notify = Notification }
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ServerEnv { STG, PROD, ACC }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum ModeType { Scene, Routine }
    [JsonConverter(typeof(StringEnumConverter))]
    public enum LifeType { Unknown, Energy, HomeCare, AirCare, Other, Action, Life, Dashboard }
    /// <summary>
    /// The bits combine, for example Read|Write|Execute = 11. Default = 0 grants nothing.
    /// </summary>
    [Flags][JsonConverter(typeof(StringEnumConverter))]
    public enum PermissionType { Default = 0, Read = 1, Write = 2, Delete = 4, Execute = 8 }

    /// <summary>
    /// The order fixes the values BOOL = 0 through DOUBLE = 6, and they must match the native
    /// property type codes. Inserting a member shifts every later value.
    /// </summary>
    internal enum PropertyType { INVALID = -1, BOOL, INT, INT64, STRING, JSON_STRING, BYTES, DOUBLE }

    /// <summary>
    /// GENERAL must stay 0, and INVALID is -1.
    /// </summary>
    internal enum ServiceRequestType { SERVICE_REQUEST_TYPE_INVALID = -1, SERVICE_REQUEST_TYPE_GENERAL = 0 }

    /// <summary>
    /// One bit per change kind, so a single result can report several changes. For example,
    /// DeviceAdded|DeviceRemoved = 64 + 128 = 192.
    /// </summary>
    [Flags]
    internal enum ResultMask
    {
        NoMask = 0,
        LocationAdded = 1 << 0,     /**< New location added. */
        LocationRemoved = 1 << 1,   /**< Location removed. */
        LocationUpdated = 1 << 2,   /**< Location Updated. */
        RoomAdded = 1 << 3,         /**< Room Added. */
        RoomRemoved = 1 << 4,       /**< Room Removed. */
        RoomUpdated = 1 << 5,       /**< Room Updated. */
        DeviceAdded = 1 << 6,       /**< Device Added. */
        DeviceRemoved = 1 << 7,     /**< Device Removed. */
        DeviceUpdated = 1 << 8,     /**< Device Updated. */
        FavoriteAdded = 1 << 9,     /**< Favorite Added. */
        FavoriteRemoved = 1 << 10,   /**< Favorite Removed. */
        FavoriteUpdated = 1 << 11,   /**< Favorite Updated. */
        SceneAdded = 1 << 12,        /**< Scene Added. */
        SceneRemoved = 1 << 13,      /**< Scene Removed. */
        SceneUpdated = 1 << 14,       /**< Scene Updated. */
        /// <summary>
        /// The top bit in use is 1 &lt;&lt; 15 = 32768, so every mask fits in 16 bits.
        /// </summary>
        NoRoomAssignedExist = 1 << 15
    }

    /// <summary>
    /// The implicit values are LOADED = 0, LOADING_FAILED = 1 and WAITING_CONNECTED = 2. They must
    /// stay aligned with the native results.
    /// </summary>
    internal enum PluginLoadResult { LOAD_RESULT_INVALID = -1, LOAD_RESULT_LOADED, LOAD_RESULT_LOADING_FAILED, LOAD_RESULT_WAITING_CONNECTED }
}
