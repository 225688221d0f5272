using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Tizen.TV.GarvoTix
{

    /// <summary>
    /// The error code enumeration of debug daemon.
    /// </summary>
    public enum DbfError
    {
        /// <summary>
        /// Successful
        /// </summary>
        DBF_ERROR_NONE = 0x00,
        /// <summary>
        /// Time out
        /// </summary>
        DBF_ERROR_TIMEOUT = 0x01,
        /// <summary>
        /// Internal error
        /// </summary>
        DBF_ERROR_INTERNAL_ERROR = 0x02,
        /// <summary>
        /// Invalid handle
        /// </summary>
        DBF_ERROR_INVALID_HANDLE = 0x03,
        /// <summary>
        /// Invalid parameter
        /// </summary>
        DBF_ERROR_INVALID_PARAMETER = 0x04,
        /// <summary>
        /// Invalid property type
        /// </summary>
        DBF_ERROR_INVALID_PROPERTY_TYPE = 0x05,
        /// <summary>
        /// Unknown service handler
        /// </summary>
        DBF_ERROR_UNKNOWN_SERVICE_HANDLER = 0x06,
        /// <summary>
        /// Unknown endpoint
        /// </summary>
        DBF_ERROR_UNKNOWN_ENDPOINT = 0x07,
        /// <summary>
        /// Unknown client
        /// </summary>
        DBF_ERROR_UNKNOWN_CLIENT = 0x08,
        /// <summary>
        /// Unknown session handler
        /// </summary>
        DBF_ERROR_UNKNOWN_SESSION_HANDLER = 0x09,
        /// <summary>
        /// Invalid service handler
        /// </summary>
        DBF_ERROR_INVALID_SERVICE_HANDLER = 0x0A,
        /// <summary>
        /// Invalid endpoint
        /// </summary>
        DBF_ERROR_INVALID_ENDPOINT = 0x0B,
        /// <summary>
        /// Invalid client
        /// </summary>
        DBF_ERROR_INVALID_CLIENT = 0x0C,
        /// <summary>
        /// Invalid transaction
        /// </summary>
        DBF_ERROR_INVALID_TRANSACTION = 0x0D,
        /// <summary>
        /// Invalid service
        /// </summary>
        DBF_ERROR_INVALID_SERVICE = 0x0E,
        /// <summary>
        /// Invalid session
        /// </summary>
        DBF_ERROR_INVALID_SESSION = 0x0F
    }

    /// <summary>
    /// The DBF enumeration of session status.
    /// </summary>
    internal enum DbfSessionStatus
    {
        /// <summary>
        /// Invalid
        /// </summary>
        DBF_SESSION_STATUS_INVALID = -1,
        /// <summary>
        /// Connected
        /// </summary>
        DBF_SESSION_STATUS_CONNECTED = 0,
        /// <summary>
        /// DisConnected
        /// </summary>
        DBF_SESSION_STATUS_DISCONNECTED = 1,
        /// <summary>
        /// Time out
        /// </summary>
        DBF_SESSION_STATUS_CONNECTION_TIME_OUT = 2
    }

    /// <summary>
    /// Values are explicit, so they hold even if members are reordered; -1 is reserved for an
    /// invalid or unset result.
    /// </summary>
    public enum DbfPluginLoadResult
    {
        DBF_PLUGIN_LOAD_RESULT_INVALID = -1,
        DBF_PLUGIN_LOAD_RESULT_LOADED = 0,
        DBF_PLUGIN_LOAD_RESULT_LOADING_FAILED = 1
    }

    /// <summary>
    /// Only GENERAL is defined; -1 stays as the invalid marker, as in the other Dbf enumerations.
    /// </summary>
    public enum DbfServiceRequestType
    {
        DBF_SERVICE_REQUEST_TYPE_INVALID = -1,
        DBF_SERVICE_REQUEST_TYPE_GENERAL = 0
    }

    /// <summary>
    /// Each member names the payload kind of a property value. The numbers are explicit, so
    /// inserting a member must not renumber the existing ones.
    /// </summary>
    public enum DbfPropertyType
    {
        DBF_PROPERTY_TYPE_INVALID = -1,
        DBF_PROPERTY_TYPE_BOOL = 0,
        DBF_PROPERTY_TYPE_INT = 1,
        DBF_PROPERTY_TYPE_INT64 = 2,
        DBF_PROPERTY_TYPE_STRING = 3,
        DBF_PROPERTY_TYPE_JSON_STRING = 4,
        DBF_PROPERTY_TYPE_BYTES = 5,
        DBF_PROPERTY_TYPE_DOUBLE = 6
    }

    /// <summary>
    /// Same numbering as EndpointDiscoveryResult, so a cast between the two keeps the meaning of
    /// every member, e.g. 2 is TIMEOUT in both.
    /// </summary>
    public enum DbfEndpointDiscoveryResult
    {
        DBF_ENDPOINT_DISCOVERY_RESULT_INVALID = -1,
        DBF_ENDPOINT_DISCOVERY_RESULT_DISCOVERED = 0,
        DBF_ENDPOINT_DISCOVERY_RESULT_NOT_DISCOVERED = 1,
        DBF_ENDPOINT_DISCOVERY_RESULT_TIMEOUT = 2
    }
}

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// The state: SASignOut, SASignIn
    /// </summary>
    internal enum ClientState
    {
        /// <summary>
        /// network not work
        /// </summary>
        NetworkDisabled = 0,
        /// <summary>
        /// Sign out to SA cloud
        /// </summary>
        SASignOut,
        /// <summary>
        /// Sign In to SA cloud
        /// </summary>
        SASignIn,
        /// <summary>
        /// Connecting to Cloud
        /// </summary>
        Connected
    }

    /// <summary>
    /// The enumeration of client connection state.
    /// </summary>
    internal enum ClientConnectionState
    { 
        /// <summary>
        /// Connected
        /// </summary>
        Connected,
        /// <summary>
        /// Disconnected
        /// </summary>
        Disconnected,
        /// <summary>
        /// Rejected
        /// </summary>
        Rejected
    }

    /// <summary>
    /// The enumeration of hub states.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum HubStates
    {
        /// <summary>
        /// Onboard Agent install started
        /// </summary>
        HubOnboardAgentInstallStarted,
        /// <summary>
        /// Onboard Progressing
        /// </summary>
        HubOnboardProgressing,
        /// <summary>
        /// Onboard finished
        /// </summary>
        HubOnboardFinished,
        /// <summary>
        /// Hub info updated
        /// </summary>
        HubInfoUpdated,
        /// <summary>
        /// Hub reset updated
        /// </summary>
        HubResetUpdated,
        // Names the IoT apps (071, 087) use.
        None,
        Initialized,
        DongleReconnected,
        OnBoarding = HubOnboardProgressing,
        Onboarded = HubOnboardFinished,
        Removed = HubResetUpdated
    }

    /// <summary>
    /// The data type
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum DataType
    {
        /// <summary>
        /// data type of location
        /// </summary>
        Location,
        /// <summary>
        /// data type of room
        /// </summary>
        Room,
        /// <summary>
        /// data type of device
        /// </summary>
        Device,
        /// <summary>
        /// data type of mode
        /// </summary>
        Mode,
        /// <summary>
        /// data type of routine
        /// </summary>
        Routine,
        /// <summary>
        /// data type of favorite
        /// </summary>
        Favorite,
        /// <summary>
        /// data type of life
        /// </summary>
        Life,
        /// <summary>
        /// data type of hub
        /// </summary>
        Hub,
        /// <summary>
        /// data type of Ir
        /// </summary>
        Ir,
        /// <summary>
        /// data type of Wifi
        /// </summary>
        Wifi,
        /// <summary>
        /// data type of Bt
        /// </summary>
        Bt,
        /// <summary>
        /// data type of Bluetooth Low Energy
        /// </summary>
        Ble,
        /// <summary>
        /// data type of source
        /// </summary>
        Source,
        /// <summary>
        /// data type of access token uid
        /// </summary>
        AccessTokenUid  
    }

    /// <summary>
    /// The enumeration of device cloud state.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum DeviceCloudState
    {
        /// <summary>
        /// connected
        /// </summary>
        Connected,
        /// <summary>
        /// disconnected
        /// </summary>
        Disconnected,
        /// <summary>
        /// inactive
        /// </summary>
        Inactive,
        /// <summary>
        /// unknown
        /// </summary>
        Unknown
    }

    /// <summary>
    /// The failed reasons.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum FailedReason
    {
        /// <summary>
        /// No Reason
        /// </summary>
        NoReason = 0,
        /// <summary>
        /// Device already exist
        /// </summary>
        AlreadyExist = 1,
        /// <summary>
        /// Device already requested
        /// </summary>
        AlreadyRequested = 2,
        /// <summary>
        /// Invalid Paramter
        /// </summary>
        InvalidParameter = 3,
        /// <summary>
        /// Unknown reason
        /// </summary>
        Unknown = 4,
        /// <summary>
        /// Request failed
        /// </summary>
        RequestFailed = 5
    }

    /// <summary>
    /// The object type.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum DeviceTypes
    {
        /// <summary>
        /// Will not be used
        /// </summary>
        Default = 0,
        /// <summary>
        /// Dongle
        /// </summary>
        Hub = 1,
        /// <summary>
        /// Camera
        /// </summary>
        Camera = 2,
        /// <summary>
        /// Refrigerator
        /// </summary>
        Refrigerator = 3
    }

    /// <summary>
    /// StringEnumConverter writes member names, not numbers, into JSON, so renaming a member
    /// changes the serialized key. The numbers are implicit, so inserting a member shifts every
    /// later value wherever the enum is cast to or from int.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum DynamicDataKey
    {
        /// <summary>
        /// Type of detection 
        /// </summary>
        DetectionType,

        /// <summary>
        /// Name
        /// </summary>
        Name,

        /// <summary>
        /// Device state(ON/OFF)
        /// </summary>
        PowerState,

        /// <summary>
        /// URL of device icon (icon may have ON/OFF image)
        /// </summary>
        IconUrl,
    }

    /// <summary>
    /// The Bluetooth device types.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum BTDeviceTypes
    {
        /// <summary>
        /// Default
        /// </summary>
        Default = 0,
        /// <summary>
        /// Phone
        /// </summary>
        Phone = 1,
        /// <summary>
        /// Headphone
        /// </summary>
        HeadPhone = 21,
        /// <summary>
        /// Speaker
        /// </summary>
        Speaker = 22,
        /// <summary>
        /// Keyboard
        /// </summary>
        Keyboard = 37,
        /// <summary>
        /// Mouse
        /// </summary>
        Mouse = 38,
        /// <summary>
        /// Gamepad
        /// </summary>
        Gamepad = 39
    }

    /// <summary>
    /// The Bluetooth profile types.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum BTProfileTypes
    {
        /// <summary>
        /// Default
        /// </summary>
        Default = -1,
        /// <summary>
        /// A2DP source
        /// </summary>
        BTConnAudioA2dpSrc = 0,
        /// <summary>
        /// HID
        /// </summary>
        BTConnHid = 1,
        /// <summary>
        /// A2DP sink
        /// </summary>
        BTConnAudioA2dpSink = 2
    }

    /// <summary>
    /// The Ble device types.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum BleDeviceType
    {
        /// <summary>
        /// Android
        /// </summary>
        Android = 0,
        /// <summary>
        /// iOS
        /// </summary>
        Ios = 1
    }

    /// <summary>
    /// The camera notification types.
    /// </summary>
    [Flags]
    [JsonConverter(typeof(StringEnumConverter))]
    public enum CameraNotiType
    {
        /// <summary>
        /// Motion
        /// </summary>
        Motion = 1,
        /// <summary>
        /// Sound
        /// </summary>
        Sound = 2,
        /// <summary>
        /// Person
        /// </summary>
        Person = 4,
        /// <summary>
        /// Ring
        /// </summary>
        Ring = 8
    }

    /// <summary>
    /// Mirrors DbfEndpointDiscoveryResult value for value: -1 invalid, 0 discovered, 1 not
    /// discovered, 2 timeout.
    /// </summary>
    internal enum EndpointDiscoveryResult
    {
        DISCOVERY_RESULT_INVALID = -1,
        DISCOVERY_RESULT_DISCOVERED = 0,
        DISCOVERY_RESULT_NOT_DISCOVERED = 1,
        DISCOVERY_RESULT_TIMEOUT = 2
    }

    /// <summary>
    /// Numbering matches DbfError only from 0 through 8. Error has no UNKNOWN_SESSION_HANDLER and
    /// stops at INVALID_SERVICE with no INVALID_SESSION, so from 9 on each DbfError value is one
    /// higher. A plain cast therefore mislabels codes: CAPI_ERROR_INVALID_SERVICE_HANDLER (9)
    /// becomes DBF_ERROR_UNKNOWN_SESSION_HANDLER, and CAPI_ERROR_INVALID_SERVICE (13) becomes
    /// DBF_ERROR_INVALID_TRANSACTION (0x0D).
    /// </summary>
    internal enum Error
    {
        CAPI_ERROR_NONE = 0,
        None = CAPI_ERROR_NONE,
        CAPI_ERROR_TIMEOUT = 1,
        CAPI_ERROR_INTERNAL_ERROR = 2,
        CAPI_ERROR_INVALID_HANDLE = 3,
        CAPI_ERROR_INVALID_PARAMETER = 4,
        CAPI_ERROR_INVALID_PROPERTY_TYPE = 5,
        CAPI_ERROR_UNKNOWN_SERVICE_HANDLER = 6,
        CAPI_ERROR_UNKNOWN_ENDPOINT = 7,
        CAPI_ERROR_UNKNOWN_CLIENT = 8,
        /// <summary>
        /// From here the value differs from the DbfError member of the same name by one; here 9
        /// against 0x0A.
        /// </summary>
        CAPI_ERROR_INVALID_SERVICE_HANDLER = 9,
        CAPI_ERROR_INVALID_ENDPOINT = 10,
        CAPI_ERROR_INVALID_CLIENT = 11,
        CAPI_ERROR_INVALID_TRANSACTION = 12,
        /// <summary>
        /// 13 here, whereas DBF_ERROR_INVALID_SERVICE is 0x0E.
        /// </summary>
        CAPI_ERROR_INVALID_SERVICE = 13
    }
}
