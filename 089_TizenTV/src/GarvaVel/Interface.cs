using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// Class providing interface of resource management for SmartThings service.<br/>
    /// SmartThings class has structure of composited data since location, room, device data are composited.
    /// </summary>
    public interface IService
    {
        /// <summary>
        /// Name of service
        /// </summary>
        string ServiceName { get; }

        /// <summary>
        /// Start service provider scan
        /// </summary>
        void StartScan(uint timeoutSec);

        /// <summary>
        /// Stop service provider scan
        /// </summary>
        void StopScan();
    }

    /// <summary>
    /// Class providing interface about device servcie with dongle
    /// </summary>
    public interface IHubService : IService
    {
        /// <summary>
        /// Get hub info
        /// </summary>
        Task<GetHubInfoResult> GetInfoAsync();

        /// <summary>
        /// Resets the dongle
        /// </summary>
        Task ResetDongleAsync();

        /// <summary>
        /// Start onboarding
        /// </summary>
        Task StartOnboardingAsync(string locationId, string roomId);

        /// <summary>
        /// Stop onboarding
        /// </summary>
        Task StopOnboardingAsync();

        /// <summary>
        /// Reset dongle hardware and let existing routines of ST platform continue

        /// </summary>
        Task ResetAsync();
    }

    /// <summary>
    /// Class providing interface of Hub.
    /// </summary>
    public interface IHub
    {
        /// <summary>
        /// Start device discovery by dongle
        /// Device found event is reported to client as long as discovery time defined. If the input value is:
        /// 0 : Discovery canceled
        /// -1: Infinite loop
        /// 1 or bigger : duration to work (sec)
        /// Event callback function registered through method - <see cref="SmartThingsClient.BTDeviceFound"/>.
        /// </summary>
        /// <returns>HubDeviceDiscoveryResult</returns>
        Task<HubDeviceDiscoveryResult> StartDeviceDiscoveryAsync(int discoveryTime);

        /// <summary>
        /// Stop device discovery by dongle
        /// </summary>
        /// <returns>HubDeviceDiscoveryResult</returns>
        Task<HubDeviceDiscoveryResult> StopDeviceDiscoveryAsync();

    }

    /// <summary>
    /// Class providing interface of Bluetooth.
    /// </summary>
    public interface IBTService : IService
    {
        /// <summary>
        /// Get bt device list found at scanning
        /// </summary>
        Task<List<IBT>> GetDevicesAsync();
    }

    /// <summary>
    /// Class providing interface of Bluetooth device.
    /// </summary>
    public interface IBT
    {
        /// <summary>
        /// ID
        /// </summary>
        string Id { get; }

        /// <summary>
        /// MAC Address
        /// </summary>
        string MacAddress { get; }

        /// <summary>
        /// Device name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Connection state
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Bonding state
        /// </summary>
        bool IsBonded { get; }

        /// <summary>
        /// Check connection status to SmartThings cloud
        /// </summary>
        /// <remarks>Fail in case of BOND, HID and HID_HOST</remarks>
        bool InfoSync { get; }

        /// <summary>
        /// sub_device_type string in device status
        /// </summary>
        BTDeviceTypes SubDeviceType { get; }

        /// <summary>
        /// BT profile type
        /// </summary>
        BTProfileTypes ProfileType { get; }

        /// <summary>
        /// Connect Bluetooth
        /// </summary>
        Task<ApiResult> ConnectAsync();

        /// <summary>
        /// Disconnect Bluetooth
        /// </summary>
        Task<ApiResult> DisconnectAsync();

        /// <summary>
        /// Remove Bond Bluetooth
        /// </summary>
        Task<ApiResult> RemoveBondAsync();
    }

    /// <summary>
    /// Class providing interface of Refrigerator.
    /// </summary>
    public interface IRefrigerator
    {
        /// <summary>
        /// Innerview support
        /// </summary>
        bool IsInsideViewSupported { get; }

        /// <summary>
        /// Get the URL of inner view
        /// </summary>
        public Task<GetRefrigeratorInnerviewUrlResult> GetInnerviewUrlAsync();
    }

    /// <summary>
    /// Class providing interface of Energy.
    /// Create instance not to need about allocate.
    /// </summary>
    public interface IEnergy
    {
        /// <summary>
        /// Request to get energy stream info (see details 'Energy' class)
        /// </summary>
        public Task<GetEnergyInfoResult> GetInfoAsync();
    }

    /// <summary>
    /// Class providing interface of Camera.
    /// </summary>
    public interface ICamera
    {
        /// <summary>
        /// Request notification of camera
        /// </summary>
        int NotificationType { get; }

        /// <summary>
        /// value
        /// </summary>
        int NotificationValue { get; }

        /// <summary>
        /// TwoWayTalk support
        /// </summary>
        bool IsTwoWayTalkSupported { get;  }

        /// <summary>
        /// WebRtc support
        /// </summary>
        bool IsWebRtcSupported { get; }

        /// <summary>
        /// Get the streaming URL
        /// </summary>
        public Task<GetCameraStreamingUrlResult> GetStreamingUrlAsync();

        /// <summary>
        /// Set camera notification
        /// </summary>
        /// <param name="type">notification type</param>
        /// <param name="onOff">on : true, off : false</param>
        public Task<CameraNotificationResult> SetNotificationAsync(CameraNotiType type, bool onOff);

        /// <summary>
        /// Get status of camera
        /// </summary>
        public Task<GetCapabilityStatusResult> GetCapabilityStatusAsync();

        /// <summary>
        /// Execute command of device
        /// </summary>
        /// <param name="command">command to execute</param>
        /// <param name="argument">camera argument</param>
        /// <returns></returns>
        public Task<ExecuteCommandResult> ExecuteCommandAsync(string command, string argument);
    }

    /// <summary>
    /// Class providing interface of Cloud device.
    /// </summary>
    public interface IDevice
    {
        /// <summary>
        /// The type of composited service
        /// </summary>
        ServiceTypes ServiceType { get; }

        /// <summary>
        /// The unique identifier of device
        /// </summary>
        string Id { get;}

        /// <summary>
        /// Location id
        /// </summary>
        string LocationId { get; }

        /// <summary>
        /// Room id
        /// </summary>
        string RoomId { get; }

        /// <summary>
        /// Specfic models
        /// </summary>
        string SubDeviceType { get; }

        /// <summary>
        /// Name of device.<br/>
        /// Unable to set string if <see cref="Name"/> is empty.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Nickname of device.<br/>
        /// Unable to set string if <see cref="NickName"/> is empty.
        /// </summary>
        string NickName { get; }

        /// <summary>
        /// Device state.<br/>
        /// Note: This is not used anymore.
        /// </summary>
        DeviceCloudState CloudState { get; }

        /// <summary>
        /// Active state of device.
        /// </summary>
        int ActiveState { get; }

        /// <summary>
        /// Power state of device.
        /// </summary>
        bool RunningState { get; }

        /// <summary>
        /// Action state of device.
        /// </summary>
        string ActionState { get; }

        /// <summary>
        /// Vendor id
        /// </summary>
        string Vid { get; }

        /// <summary>
        /// Icon url from cloud
        /// </summary>
        string IconUrl { get; }

        /// <summary>
        /// ControlType.
        /// String or Dynamic
        /// </summary>
        string ControlType { get; }

        /// <summary>
        /// Controllable.
        /// </summary>
        bool Controllable { get; }

        /// <summary>
        /// StateText.
        /// </summary>
        string StateText { get; }

        /// <summary>
        /// ActionUrl.
        /// </summary>
        string ActionUrl { get; }

        /// <summary>
        /// Hardware type of device.
        /// </summary>
        string CoreDeviceType { get; }

        /// <summary>
        /// Network type of device.
        /// </summary>
        string CoreDeviceNetworkType { get; }

        /// <summary>
        /// Parent(Hub) id
        /// </summary>
        string ParentDeviceId { get; }

        /// <summary>
        /// Sever data point
        /// </summary>
        string ServerDpUri { get; }

        /// <summary>
        /// Subdevice list
        /// </summary>
        [JsonIgnore]
        List<ISubDevice> SubDevices { get; }

        /// <summary>
        /// The type of device
        /// </summary>
        DeviceTypes DeviceType { get;  }

        /// <summary>
        /// Icon details of device
        /// </summary>
        IIcon Icon { get; }

        /// <summary>
        /// Change device name
        /// </summary>
        /// <param name="newDeviceName">new device name</param>
        Task<ApiResult> ChangeNameAsync(string newDeviceName);

        /// <summary>
        /// Do main action by Device running state
        /// </summary>
        Task<ApiResult> DoMainActionAsync();


        /// <summary>
        /// Get icon info of device
        /// </summary>
        Task<GetDeviceIconResult> GetIconInfoAsync();

    }


    /// <summary>
    /// Class providing interface of Favorite.
    /// </summary>
    public interface IFavorite
    {
        /// <summary>
        /// Favorite id
        /// </summary>
        string Id { get; set; }

        /// <summary>
        /// location id
        /// </summary>
        string LocationId { get; set; }

        /// <summary>
        /// member id
        /// </summary>
        string MemberId { get; set; }

        /// <summary>
        /// member type
        /// </summary>
        string MemberType { get; set; }

        /// <summary>
        /// create date
        /// </summary>
        string CreateDate { get; set; }

        /// <summary>
        /// last update date
        /// </summary>
        string LastUpdateDate { get; set; }
        /// <summary>
        /// sort order
        /// </summary>
        int AscSortOrder { get; set; }

        /// <summary>
        /// json data
        /// </summary>
        string JsonData { get; set; }
    }

    /// <summary>
    /// Class providing interface of icon.
    /// </summary>
    public interface IIcon
    {
        /// <summary>
        /// AnimationUrl
        /// </summary>
        public string AnimationUrl { get; }

        /// <summary>
        /// ActivatedUrl
        /// </summary>
        public string ActivatedUrl { get; }

        /// <summary>
        /// InactivatedUrl
        /// </summary>
        public string InactivatedUrl { get; }

        /// <summary>
        /// DisconnectedUrl
        /// </summary>
        public string DisconnectedUrl { get; }

        /// <summary>
        /// Key
        /// </summary>
        public string Key { get; }

        /// <summary>
        /// LastUpdateDate
        /// </summary>
        public string LastUpdateDate { get; }
    }
    /// <summary>
    /// Class providing interface of IR.
    /// </summary>
    public interface IIr
    {
        /// <summary>
        /// ServiceType for consistency with other classes
        /// </summary>
        ServiceTypes ServiceType { get; }

        /// <summary>
        /// The unique identifier of virtual IR device if created or after onboarding is complete. Empty string before device id isn't created.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// IR code set of device. e.g. 0xA856
        /// </summary>
        string Codeset { get; }

        /// <summary>
        /// IR device name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// IR device type
        /// </summary>
        IrDeviceType DeviceType { get; }

        /// <summary>
        /// Type of detection. e.g. manual, auto
        /// </summary>
        string DetectionType { get; set; }

        /// <summary>
        /// DevicePrev can be visible shortcut
        /// </summary>
        bool Visible { get;  }

        /// <summary>
        /// Temerature setting state of device. e.g. power is off at 10 degree. If power is off at 16 degree, specific value is null.
        /// </summary>
        IrControlState ControlState { get; }

        /// <summary>
        /// Position index for offset of list view
        /// </summary>
        int Index { get; set; }

        /// <summary>
        /// Change device visibility (Add to Home)
        /// </summary>
        /// <remarks>
        /// Only in `Added` state. Visible can be set. Not available if device does not support Tizen Protocol
        /// </remarks>
        /// <param name="isVisible">required</param>
        public Task<ApiResult> SetVisibilityAsync(bool isVisible);

        /// <summary>
        /// Blast IR directly regardless of whether the device is onboarded or not.
        /// </summary>
        /// <param name="irCommand">required</param>
        public Task<ApiResult> BlastIrAsync(IrCommand irCommand);

        /// <summary>
        /// Requests IrService to call capability status
        /// IrService asynchronously receives data from devices and this function call gets synced device status in real-time.
        /// </summary>
        public Task<string> GetAirconStateAsync();
    }

    /// <summary>
    /// Class providing interface of IR device service.
    /// </summary>
    public interface IIrService : IService
    {
        /// <summary>
        /// Gets auto-discovering IR devices from dongle
        /// Device found event reported uses discovered list<In case of Manual, no event>
        /// Event callback function registered through method - <see cref="SmartThingsClient.IrDeviceFound"/>
        /// </summary>
        /// <param name="timeoutSec">max : 20, default timeout : 5</param>
        Task<List<IIr>> GetDevicesAsync(uint timeoutSec = 5);

        /// <summary>
        /// Adds user manually IR device
        /// </summary>
        /// <param name="param">IrDeviceParam has the DeviceType and Codeset to add an ir device manually. The Name parameter is optional </param>
        Task<IIr> AddDeviceAsync(IrDeviceParam param);

        /// <summary>
        /// Removes registered ir device
        /// </summary>
        /// <param name="codeset">codeset to delete</param>
        Task<ApiResult> RemoveDeviceAsync(string codeset);

        /// <summary>
        /// Gets all manual setup supporting IR device types
        /// </summary>
        /// <returns>The list of IrDeviceType</returns>
        Task<List<IrDeviceType>> GetManualDeviceTypesAsync();

        /// <summary>
        /// Sets DeviceType and gets all manual setup supporting IR brands
        /// </summary>
        /// <param name="type">the one of IrDeviceType: Aircon, Boiler, Stb, TV, UhdTV, Epson, AudioSystem</param>
        /// <returns>The list of brand name</returns>
        Task<List<string>> SetTypeAndGetManualBrandsAsync(IrDeviceType type);

        /// <summary>
        /// Sets Device brand and gets all manual setup supporting IR devices
        /// </summary>
        /// <param name="brand">the one of string in brand list returned by <see cref="SetTypeAndGetManualBrandsAsync(IrDeviceType)"/>method</param>
        /// <returns>The list of IR devices</returns>
        Task<List<IIr>> SetBrandAndGetManualDevicesAsync(string brand);
    }

    /// <summary>
    /// Class providing interface of Life.
    /// </summary>
    public interface ILife
    {
        /// <summary>
        /// Type of life
        /// </summary>
        LifeType Type { get; }

        /// <summary>
        /// installedAppId attached at plugin
        /// </summary>
        /// <remarks>
        /// used internally.
        /// </remarks>
        string InstalledAppId { get; }

        /// <summary>
        /// life id on smartthings.net
        /// </summary>
        string EndpointAppId { get; }

        /// <summary>
        /// life name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// locationid which this life installed to
        /// </summary>
        string LocationId { get; }

        /// <summary>
        /// local plugin id
        /// </summary>
        string PluginId { get; }

        /// <summary>
        /// local plugin path
        /// </summary>
        string PluginUri { get; }

        /// <summary>
        /// json data which includes data of plugin
        /// </summary>
        string JsonData { get; }

        /// <summary>
        /// Rendering data
        /// </summary>
        string RenderingData { get; }

        /// <summary>
        /// Energy data
        /// </summary>
        string EnergyData { get; }

        /// <summary>
        /// Get information of current life
        /// </summary>
        /// <returns>result and information of life</returns>

        Task<GetInfoResult> GetInfoAsync();
    }

    /// <summary>
    /// Class providing interface of location management.
    /// </summary>
    public interface ILocationMgr
    {
        /// <summary>
        /// Get all locations
        /// </summary>
        List<ILocation> GetLocations();

        /// <summary>
        /// Get a location with locationId
        /// </summary>
        /// <returns><see cref="ILocation">ILocation interface</see></returns>
        ILocation GetLocation(string locationId);
    }

    /// <summary>
    /// Class providing interface of Location.
    /// </summary>
    public interface ILocation
    {
        /// <summary>
        /// Unique id of location.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// The name of location
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Owner flag of location
        /// </summary>
        bool IsOwner { get; }

        /// <summary>
        /// Owner name of location
        /// </summary>
        string OwnerName { get; }

        /// <summary>
        /// Permission of location
        /// </summary>
        IPermission Permission { get; }

        /// <summary>
        /// Get the registered favorites in the location.
        /// </summary>
        Task<List<IFavorite>> GetFavoritesAsync();

        /// <summary>
        /// Get the registered favorites in the location.
        /// </summary>
        List<IFavorite> GetFavorites();

        /// <summary>
        /// Get a favorite with favoriteId
        /// </summary>
        IFavorite GetFavorite(string favoriteId);

        /// <summary>
        /// Get registered modes in the location.
        /// </summary>
        List<IMode> GetModes();

        /// <summary>
        /// Get a mode with modeId
        /// </summary>
        IMode GetMode(string modeId);

        /// <summary>
        /// Get registered routines in the location.
        /// </summary>
        List<IRoutine> GetRoutines();

        /// <summary>
        /// Get a Routine with routineId
        /// </summary>
        IRoutine GetRoutine(string routineId);

        /// <summary>
        /// Get registered rooms in the location.
        /// </summary>
        List<IRoom> GetRooms();

        /// <summary>
        /// Get a room with roomId
        /// </summary>
        IRoom GetRoom(string roomId);

        /// <summary>
        /// Create a room
        /// </summary>
        Task<ApiResult> CreateRoomAsync(string roomName);

        /// <summary>
        /// Delete a room
        /// </summary>
        Task<ApiResult> DeleteRoomAsync(string roomId);

        /// <summary>
        /// Create a mode
        /// </summary>
        Task<CreateModeResult> CreateModeAsync(string modeJson, ModeType type = ModeType.Scene);

        /// <summary>
        /// Delete a mode
        /// </summary>
        Task<ApiResult> DeleteModeAsync(string modeId, ModeType type = ModeType.Scene);

        /// <summary>
        /// Create a favorite
        /// </summary>
        Task<ApiResult> CreateFavoriteAsync(string favoriteJson);

        /// <summary>
        /// Delete a favorite
        /// </summary>
        Task<ApiResult> DeleteFavoriteAsync(string favoriteId);

        /// <summary>
        /// Get Favorite Migration Status
        /// </summary>
        Task<FavoriteMigrationStatusResult> GetFavoriteMigrationStatusAsync();

        /// <summary>
        /// Set Favorite Migration Status
        /// </summary>
        Task<ApiResult> SetFavoriteMigrationStatusAsync(string migrationStatusJson);   

        /// <summary>
        /// Replace favorites
        /// </summary>
        Task<ApiResult> ReplaceFavoritesAsync(string favoritesJson);

        /// <summary>
        /// Create a device
        /// </summary>
        Task<OnboardingResult> CreateDeviceAsync(OnboardingParam args);

        /// <summary>
        /// Delete a device
        /// </summary>
        Task<ApiResult> DeleteDeviceAsync(string deviceId);

        /// <summary>
        /// Move devices
        /// </summary>
        Task<ApiResult> MoveDevicesAsync(List<string> deviceIdList, string newLocationId, string newRoomId);

        /// <summary>
        /// Get registered lifes in the location.
        /// </summary>
        Task<List<ILife>> GetLifesAsync();

        /// <summary>
        /// Get a life
        /// </summary>
        ILife GetLife(string installedAppId);
    }

    /// <summary>
    /// Class providing interface of Mode.
    /// </summary>
    public interface IMode
    {
        /// <summary>
        /// Mode type.
        /// </summary>
        ModeType Type { get; }

        /// <summary>
        /// Mode id
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Location id
        /// </summary>
        string LocationId { get; }

        /// <summary>
        /// Mode name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Icon url
        /// </summary>
        string IconUrl { get; }

        /// <summary>
        /// Icon id
        /// </summary>
        string IconId { get; }

        /// <summary>
        /// Json string
        /// </summary>
        string JsonData { get; }

        /// <summary>
        /// Execute or set mode
        /// </summary>
        Task<ApiResult> ExecuteAsync();

        /// <summary>
        /// Update with json data
        /// </summary>
        Task<ApiResult> UpdateAsync(string newModeJson);

    }

    /// <summary>
    /// Class providing interface of Permission.
    /// </summary>
    public interface IPermission
    {
        /// <summary>
        /// Access permission to location info
        /// </summary>
        PermissionType Locations { get; }

        /// <summary>
        /// Access permission to room info
        /// </summary>
        PermissionType Rooms { get; }

        /// <summary>
        /// Permission of device control
        /// </summary>
        PermissionType Devices { get; }

        /// <summary>
        /// Permission of scene control
        /// </summary>
        PermissionType Scenes { get; }

        /// <summary>
        /// Access permission to routine info
        /// </summary>
        PermissionType Routines { get; }

        /// <summary>
        /// Permission of life control
        /// </summary>
        PermissionType InstalledApps { get; }

        /// <summary>
        /// Permission of grant location sharing
        /// </summary>
        PermissionType GrantLocationShare { get; }

        /// <summary>
        /// Permission of mode control
        /// </summary>
        PermissionType LocationsMode { get; }

        /// <summary>
        /// Permission of current mode control
        /// </summary>
        PermissionType LocationsCurrentMode { get; }
        /// <summary>
        /// Permission of locations geo control
        /// </summary>
        PermissionType LocationsGeo { get; }
        /// <summary>
        /// Permission of linked places control
        /// </summary>
        PermissionType LinkedPlaces { get; }
        /// <summary>
        /// Permission of linked place geo control
        /// </summary>
        PermissionType LinkedPlacesGeo { get; }
        /// <summary>
        /// Permission of devices locationId control
        /// </summary>
        PermissionType DevicesLocationId { get; }
        /// <summary>
        /// Permission of devices room control
        /// </summary>
        PermissionType DevicesRoomId { get; }

        /// <summary>
        /// JsonData serialized for internal use
        /// </summary>
        string JsonData { get; }
    }

    /// <summary>
    /// Class providing interface of Room.
    /// </summary>
    public interface IRoom
    {
        /// <summary>
        /// Room id
        /// </summary>
        string Id { get; }

        /// <summary>
        /// LocationId
        /// </summary>
        string LocationId { get; }

        /// <summary>
        /// Room name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Get registered devices in the room.
        /// </summary>
        List<IDevice> GetDevices();

        /// <summary>
        /// Get a device with deviceId
        /// </summary>
        IDevice GetDevice(string deviceId);

        /// <summary>
        /// Rename a room
        /// </summary>
        Task<ApiResult> ChangeNameAsync(string newRoomName);
    }

    /// <summary>
    /// Class providing interface of Routine.
    /// </summary>
    public interface IRoutine
    {
        /// <summary>
        /// Type of routine
        /// </summary>
        ModeType Type { get; }

        /// <summary>
        /// Json data
        /// </summary>
        string JsonData { get; }

        /// <summary>
        /// Routine id.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Location id.
        /// </summary>
        string LocationId { get; }

        /// <summary>
        /// Routine name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Routine status
        /// </summary>
        bool Enable { get; }

        /// <summary>
        /// Toggles the routine status and update.<br/>
        /// If <see cref="Enable" /> is on, off it, and vice versa.<br/>
        /// </summary>
        Task<ApiResult> UpdateEnableStatusAsync();
    }

    /// <summary>
    /// Class providing interface of anagement for all servicemanager.
    /// </summary>
    public interface IServiceMgr
    {
        /// <summary>
        /// Smartthings interface
        /// </summary>
        IStService Smartthings { get; }

        /// <summary>
        /// Ir interface
        /// </summary>
        IIrService Ir { get; }

        /// <summary>
        /// Bt interface
        /// </summary>
        IBTService BT { get; }

        /// <summary>
        /// Ble interface
        /// </summary>
        IBleService Ble { get; }

        /// <summary>
        /// Wifi interface
        /// </summary>
        IWifiService Wifi { get; }

        /// <summary>
        /// Source interface
        /// </summary>
        ISourceService Source { get; }

        /// <summary>
        /// Hub interface
        /// </summary>
        IHubService Hub { get; }
    }

    /// <summary>
    /// Class providing interface of source.
    /// </summary>
    public interface ISource
    {
        /// <summary>
        /// Unique identifier of the device
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Name of device which includes ARC/HDMI1/HDMI2
        /// </summary>
        string Name { get; }

        /// <summary>
        /// SourceType of CEC protocol
        /// </summary>
        SourceType SourceType { get; }

        /// <summary>
        /// SoundOut of CEC protocol
        /// </summary>
        SoundOutput SoundOutput { get; }

        /// <summary>
        /// PowerState
        /// -1 : unknown status
        /// 0 : off
        /// 1 : on
        /// 2 : turning off
        /// 4 : turning on
        /// </summary>
        int PowerState { get; }

        /// <summary>
        /// Unique identifier of source
        /// </summary>
        string Uid { get; }

        /// <summary>
        /// Source device icon patch
        /// </summary>
        string IconPath { get; }

        /// <summary>
        /// Switch to the source
        /// </summary>
        Task<ApiResult> SwitchAsync();

    }

    /// <summary>
    /// Class providing interface of source device service.
    /// </summary>
    public interface ISourceService : IService
    {
        /// <summary>
        /// Get all registered source devices
        /// </summary>
        List<ISource> GetSources();
    }

    /// <summary>
    /// Class providing interface of Ble.
    /// </summary>
    public interface IBle
    {
        /// <summary>
        /// Device id.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Device name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Device mac address
        /// </summary>
        string MacAddress { get; }

        /// <summary>
        /// Device type. Android or iOS
        /// </summary>
        BleDeviceType DeviceType { get; }

    }

    /// <summary>
    /// Class providing interface of Service about smartthings service.
    /// </summary>
    public interface IStService : IService
    {
        /// <summary>
        /// Get icon info of device.
        /// </summary>
        Task<GetDeviceIconResult> GetDeviceIconsInfoAsync();

        /// <summary>
        /// Get icon info of quick control
        /// </summary>
        Task<GetSceneIconResult> GetSceneIconsInfoAsync();

        /// <summary>
        /// Send an active user event
        /// </summary>
        /// <remarks>
        /// It can be sent up to 2048 characters.
        /// </remarks>
        Task<ApiResult> SendActiveUserEventAsync(int category, int action, string label, string metadata);

        /// <summary>
        /// Send piper event to cloud 
        /// </summary>
        /// <param name="param">struct PiperParm defined</param>
        bool SendPiperEvent(PiperParam param);

        /// <summary>
        /// Sets the notification
        /// </summary>
        /// <param name="pushProvider">your push provider. Refer <see cref="Tizen.Messaging.Push.PushService"/></param>
        /// <param name="pushRegId">Push registration Id can be gotten after successful registration of pushing service. Refer <see cref="Tizen.Messaging.Push.PushRegistrationResult.RegistrationId"/></param>
        /// <param name="pushAppId">Push registered AppID, required where push provider is Tizen-Native. Refer the parameter of <see cref="Tizen.Messaging.Push.PushService.RegisterPush(string, System.EventHandler{Tizen.Messaging.Push.PushRegistrationResult})"/></param>
        /// <param name="locale">two-letter ISO 639-1 Language code for Nofitiation</param>
        Task<SetNotificationResult> SetNotificationAsync(string pushProvider, string pushRegId, string pushAppId, string locale);

        /// <summary>
        /// Sets the notification status
        /// </summary>
        /// Blacklist device Ids on which not want to get notification, Fail if device Id is invalid.
        /// Unable to performs if you haven't sets notification status yet.<br/>
        /// Note: Will be deprecated soon.
        /// <param name="blockDeviceIds">black list device Id which not want notification </param>
        Task<SetNotificationStatusResult> SetNotificationStatusAsync(List<string> blockDeviceIds = null);

        /// <summary>
        /// Gets the notification status
        /// </summary>
        /// <remarks>
        /// returns pushProvider, pushReqId, locale, blackDeviceId list
        /// <br/>
        /// Note: Will be deprecated soon.
        /// </remarks>
        Task<GetNotificationStatusResult> GetNotificationStatusAsync();

        /// <summary>
        /// Get WifiLocker user setting
        /// </summary>
        Task<GetWifiUserSettingResult> GetWifiLockerUserSettingAsync();

        /// <summary>
        /// Set WifiLocker user setting
        /// </summary>
        /// <param name="type">
        ///  order | show | hide of target wifi
        ///</param>
        Task<ApiResult> SetWifiLockerUserSettingAsync(WifiLockerUserSettingType type);

        /// <summary>
        /// Put the key - value preferences
        /// </summary>
        /// <remarks>key - any string value</remarks>
        Task<LocksmithKeyValueResult> CreateLocksmithKeyValueAsync(string key, string value);

        /// <summary>
        /// Get the registered value and key
        /// </summary>
        /// <remarks>key - any string value</remarks>
        Task<LocksmithKeyValueResult> GetLocksmithKeyValueAsync(string key);

        /// <summary>
        /// Update the key - value preferences
        /// </summary>
        /// <remarks>key - any string value</remarks>
        Task<LocksmithKeyValueResult> UpdateLocksmithKeyValueAsync(string key, string value);

        /// <summary>
        /// Delete the key - value preferences
        /// </summary>
        /// <remarks>key - any string value</remarks>
        Task<LocksmithKeyValueResult> DeleteLocksmithKeyValueAsync(string key);

        /// <summary>
        /// Set Server Env
        /// </summary>
        Task<SetServerEnvResult> SetServerEnvAsync(ServerEnv IotCloud, ServerEnv UiMeta);
    }

    /// <summary>
    /// Class providing interface of device.
    /// </summary>
    public interface ISubDevice
    {
        /// <summary>
        /// Device name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Action state
        /// </summary>
        string ActionState { get; }

        /// <summary>
        /// ControlType - String or Dynamic
        /// </summary>
        string ControlType { get; }

        /// <summary>
        /// Icon url
        /// </summary>
        string IconUrl { get; }

        /// <summary>
        /// ActionUrl
        /// </summary>
        string ActionUrl { get; }

        /// <summary>
        /// ActiveState
        /// <br/>
        /// False : invalid, True : valid
        /// </summary>
        bool ActiveState { get; }

        /// <summary>
        /// StateText
        /// </summary>
        string StateText { get; }
    }

    /// <summary>
    /// Class providing interface of Wifi.
    /// </summary>
    public interface IWifi
    {
        /// <summary>
        /// device id
        /// </summary>
        string Id { get; }

        /// <summary>
        /// device name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// mac address
        /// </summary>
        string MacAddress { get; }

        /// <summary>
        /// device type
        /// </summary>
        string SubDeviceType { get; }

        /// <summary>
        /// ssid
        /// </summary>
        string SsId { get; }

        /// <summary>
        /// mn_id
        /// </summary>
        string MnId { get; }

        /// <summary>
        /// setup_id
        /// </summary>
        string SetupId { get; }

        /// <summary>
        /// serial number
        /// </summary>
        string Serial { get; }

        /// <summary>
        /// category
        /// </summary>
        string Category { get; }

        /// <summary>
        /// number of sub device type
        /// </summary>
        int SubDeviceTypeEnum { get; }
    }

    /// <summary>
    /// Class providing interface of Wifi service.
    /// </summary>
    public interface IWifiService : IService
    {
        /// <summary>
        /// Get auto-discovering wifi devices from dongle
        /// </summary>
        /// <param name="timeoutSec">max : 30, default timeout : 10</param>
        Task<List<IWifi>> GetDevicesAsync(uint timeoutSec = 10);
    }
}
