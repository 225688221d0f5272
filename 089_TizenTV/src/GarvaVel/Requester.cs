/*
 * Converts typed request parameter objects into PropertyList messages, sends them to a named
 * service and returns the reply list. RequestAsync picks a builder from functionTable by the
 * parameter's RequestName. Every builder except GetManualDeviceTypes casts the parameter to its
 * own subtype, creates a PropertyList named with that same RequestName, and pushes the subtype's
 * fields under fixed keys. The private RequestAsync overload then routes the list to Fsm.Instance
 * for the SmartThings service and to CapiWrapper.Instance otherwise, both with TimeoutSec. The
 * device search and scan methods skip the table and call CapiWrapper directly. The only shared
 * state is functionTable, which is filled once at type initialization and only read afterwards.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// Every member is static, so an instance of this class carries no state of its own; callers
    /// use the static entry points.
    /// </summary>
    internal class Requester
    {
        /// <summary>
        /// Maps request names to the builder that turns a RequestParam into its PropertyList.
        /// RequestAsync indexes it directly, so a name with no entry throws KeyNotFoundException
        /// before anything is sent. The collection initializer calls Add, so a duplicate key string
        /// or a null key would throw during type initialization and leave every member of Requester
        /// unusable. Adding a request needs both a key here and a builder. Several keys map to
        /// builders with other names, for example ExecuteScene to ExecuteMode,
        /// GetInstalledServiceAppInfo to GetLifes, and IrCommand to BlastIr.
        /// </summary>
        static readonly Dictionary<string, Func<RequestParam, PropertyList>> functionTable = new Dictionary<string, Func<RequestParam, PropertyList>>
        {
            {SmartThingsPropertyName.DoMainAction, DoMainAction},
            {SmartThingsPropertyName.CreateMode, CreateMode},
            {SmartThingsPropertyName.DeleteMode, DeleteMode},
            {SmartThingsPropertyName.UpdateMode, UpdateMode},
            {SmartThingsPropertyName.ExecuteScene, ExecuteMode},
            {SmartThingsPropertyName.UpdateRoutineEnableStatus, UpdateRoutineEnableStatus},
            {SmartThingsPropertyName.CreateRoom, CreateRoom},
            {SmartThingsPropertyName.DeleteRoom, DeleteRoom},
            {SmartThingsPropertyName.ChangeRoomName, ChangeRoomName},
            {SmartThingsPropertyName.MoveDevices, MoveDevices},
            {SmartThingsPropertyName.DeleteDevice, DeleteDevice},
            {SmartThingsPropertyName.ChangeDeviceName, ChangeDeviceName},

            {SmartThingsPropertyName.CreateFavorite, CreateFavorite},
            {SmartThingsPropertyName.DeleteFavorite, DeleteFavorite},
            {SmartThingsPropertyName.ReplaceFavorite, ReplaceFavorite},
            {SmartThingsPropertyName.GetFavoriteList, GetFavoriteList},
            {SmartThingsPropertyName.GetDeviceIconInfo, GetDeviceIconInfo},
            {SmartThingsPropertyName.GetSceneIconInfo, GetSceneIconInfo},
            {SmartThingsPropertyName.GetFavoriteMigrationStatus, GetFavoriteMigrationStatus},
            {SmartThingsPropertyName.SetFavoriteMigrationStatus, SetFavoriteMigrationStatus},

            {SmartThingsPropertyName.GetHubInfo, GetHubInfo},
            {SmartThingsPropertyName.ResetDongle, ResetDongle},
            {SmartThingsPropertyName.StartHubOnboarding, StartHubOnboarding},
            {SmartThingsPropertyName.StopHubOnboarding, StopHubOnboarding},
            {SmartThingsPropertyName.ResetHub, ResetHub},
            {SmartThingsPropertyName.StartHubDeviceDiscovery , StartHubDeviceDiscovery},
            {SmartThingsPropertyName.StopHubDeviceDiscovery, StopHubDeviceDiscovery},

            {SmartThingsPropertyName.GetAvpCameraUrl, GetAvpCameraUrl},
            {SmartThingsPropertyName.GetNoneAvpCameraUrl, GetNoneAvpCameraUrl},
            {SmartThingsPropertyName.GetRingDoorbellUrl, GetRingDoorbellUrl},
            {SmartThingsPropertyName.GetRefrigeratorInnerviewUrl, GetRefrigeratorInnerviewUrl},
            {SmartThingsPropertyName.SetCameraNotification, SetCameraNotification},
            {SmartThingsPropertyName.UnsetCameraNotification, UnsetCameraNotification},

            {SmartThingsPropertyName.SetThirdPartyNotification, SetThirdPartyNotification},
            {SmartThingsPropertyName.SetThirdPartyNotificationStatus, SetThirdPartyNotificationStatus},
            {SmartThingsPropertyName.GetThirdPartyNotificationStatus, GetThirdPartyNotificationStatus},

            {SmartThingsPropertyName.GetInstalledServiceAppInfo, GetLifes},

            {SmartThingsPropertyName.GetEnergyInfo, GetEnergyInfo},
            {SmartThingsPropertyName.OnboardIrDevice, OnboardIrDevice},
            {SmartThingsPropertyName.GetWifiLockerUserSetting, GetWifiLockerUserSetting},
            {SmartThingsPropertyName.SetWifiLockerUserSetting, SetWifiLockerUserSetting},

            {SmartThingsPropertyName.SendActiveUserEvent, SendActiveUserEvent},
            {SmartThingsPropertyName.GetCapabilityStatus, GetCapabilityStatus},
            {SmartThingsPropertyName.ExecuteCommand, ExecuteCommand},

            {SmartThingsPropertyName.CreateLocksmithKeyValue, CreateLocksmithKeyValue},
            {SmartThingsPropertyName.GetLocksmithKeyValue, GetLocksmithKeyValue},
            {SmartThingsPropertyName.UpdateLocksmithKeyValue, UpdateLocksmithKeyValue},
            {SmartThingsPropertyName.DeleteLocksmithKeyValue, DeleteLocksmithKeyValue},

            {SmartThingsPropertyName.SetServerEnv, SetServerEnv},

            {SourcePropertyName.SwitchSource, SwitchSource},

            {IrPropertyName.UpdateVisibility, UpdateVisibility},
            {IrPropertyName.IrCommand, BlastIr },
            {IrPropertyName.GetAirconState, GetAirconState },
            {IrPropertyName.AddDevice, AddIrDevice },
            {IrPropertyName.RemoveDevice, RemoveIrDevice },
            {IrPropertyName.GetManualDeviceTypes, GetManualDeviceTypes },
            {IrPropertyName.GetManualBrands, GetManualBrands },
            {IrPropertyName.GetManualDevices, GetManualDevices },

            {BtPropertyName.ConnectHid, ConnectHid },
            {BtPropertyName.DisconnectHid, DisconnectHid },
            {BtPropertyName.ConnectAudio, ConnectAudio },
            {BtPropertyName.DisconnectAudio, DisconnectAudio },
            {BtPropertyName.RemoveBond, RemoveBond }
        };

        /// <summary>
        /// Passed unchanged as the timeout on both the Fsm path and the CapiWrapper path of the
        /// private RequestAsync overload. The search and scan methods take their timeouts from
        /// callers instead.
        /// </summary>
        const uint TimeoutSec = 25;

        /// <summary>
        /// Builds one request, sends it, and returns the service's reply list. Building happens
        /// before the log line. A request whose building fails never reaches the service and is
        /// never logged as tried; causes include an unknown name, a wrong parameter type, an
        /// unsupported mode type or an empty device list. Instead, the exception surfaces from the
        /// await.
        /// </summary>
        public static async Task<PropertyList> RequestAsync(RequestParam param)
        {
            // Task.Run moves the builder call and the start of the send onto the thread pool.
            // Because the lambda is async, Task.Run unwraps it, and the outer await yields the
            // PropertyList itself rather than a nested task.
            return await Task.Run(async () =>
            {
                // A null param throws NullReferenceException here when RequestName is read. The
                // name picks the builder, and the builder names the new list with that same
                // RequestName, so the list's name always equals the table key that matched.
                PropertyList reqData = functionTable[param.RequestName](param);
                // Logged only after the builder returns, so this line means the list was built,
                // not that the send succeeded.
                DetailLogger.Info("try to request : " + param.RequestName);

                // ServiceName, not RequestName, decides the transport. The same request name goes
                // to Fsm or to CapiWrapper depending only on this value.
                return await RequestAsync(param.ServiceName, reqData);
            });

        }
        /// <summary>
        /// Searches for endpoints of the given service through CapiWrapper and returns its result.
        /// It never touches functionTable or Fsm, even when serviceName is the SmartThings name.
        /// </summary>
        public static async Task<EndpointDiscoveryResult> RequestDevicesAsync(string serviceName, uint timeout)
        {
            return await CapiWrapper.Instance.ClientStartActiveSearchAllAsync(serviceName, timeout);
        }

        /// <summary>
        /// Starts a search through CapiWrapper for the given service and timeout. The method
        /// returns void, so this call hands the caller no result.
        /// </summary>
        public static void RequestStartScan(string serviceName, uint scanTimeout)
        {
            CapiWrapper.Instance.ClientStartActiveSearch(serviceName, scanTimeout);
        }

        /// <summary>
        /// Counterpart of RequestStartScan for the same serviceName. Like it, this call goes
        /// straight to CapiWrapper with no request list.
        /// </summary>
        public static void RequestStopScan(string serviceName)
        {

            CapiWrapper.Instance.ClientStopActiveSearch(serviceName);

        }
        /// <summary>
        /// Sends an already built list. The string == here is ordinal and case-sensitive, so a
        /// service name that differs from ServiceNames.SmartThings only in letter case takes the
        /// CapiWrapper path.
        /// </summary>
        static async Task<PropertyList> RequestAsync(string serviceName, PropertyList propertyList)
        {
            if (serviceName == ServiceNames.SmartThings)
               return await Fsm.Instance.RequestAsync(propertyList, TimeoutSec);
            else
                return await CapiWrapper.Instance.ClientRequestServiceAsync(serviceName, propertyList, TimeoutSec);
        }

        /// <summary>
        /// Builder for the main action request; it pushes the device id and the action URL. It is
        /// the only builder that logs before casting its parameter.
        /// </summary>
        static PropertyList DoMainAction(RequestParam param)
        {
            DetailLogger.Info("DoMainAction() called");

            // The as cast yields null instead of throwing when param is not a
            // MainActionRequestParam. A mismatch between RequestName and the parameter's runtime
            // type therefore reaches IfParamNullThrow as a null value. Every typed builder below
            // repeats this cast-then-check pattern.
            MainActionRequestParam mainActionParam = param as MainActionRequestParam;
            ExceptionUtil.IfParamNullThrow(mainActionParam);

            // The list is created with the request name first and the properties are pushed after
            // it. Values are handed to PushProperty exactly as the parameter holds them.
            var reqData = new PropertyList(mainActionParam.RequestName);
            reqData.PushProperty(PropertyKey.DeviceId, mainActionParam.DeviceId);
            reqData.PushProperty(PropertyKey.ActionUrl, mainActionParam.ActionUrl);
            return reqData;
        }

        /// <summary>
        /// Creates a scene under a location. SceneJson is forwarded as it is; this code neither
        /// parses nor checks it.
        /// </summary>
        static PropertyList CreateMode(RequestParam param)
        {
            CreateModeParam createModeParam = param as CreateModeParam;
            ExceptionUtil.IfParamNullThrow(createModeParam);

            var reqData = new PropertyList(createModeParam.RequestName);
            reqData.PushProperty(PropertyKey.LocationId, createModeParam.LocationId);
            reqData.PushProperty(PropertyKey.SceneJson, createModeParam.SceneJson);
            return reqData;
        }

        /// <summary>
        /// Deletes a scene identified by location and scene id. UpdateMode sends these same two
        /// keys and adds SceneJson as a third.
        /// </summary>
        static PropertyList DeleteMode(RequestParam param)
        {
            DeleteModeParam deleteModeParam = param as DeleteModeParam;
            ExceptionUtil.IfParamNullThrow(deleteModeParam);

            var reqData = new PropertyList(deleteModeParam.RequestName);
            reqData.PushProperty(PropertyKey.LocationId, deleteModeParam.LocationId);
            reqData.PushProperty(PropertyKey.SceneId, deleteModeParam.SceneId);
            return reqData;
        }

        /// <summary>
        /// Update sends the scene id together with the new SceneJson, the same key CreateMode uses
        /// for a new scene.
        /// </summary>
        static PropertyList UpdateMode(RequestParam param)
        {
            UpdateModeParam updateModeParam = param as UpdateModeParam;
            ExceptionUtil.IfParamNullThrow(updateModeParam);

            var reqData = new PropertyList(updateModeParam.RequestName);
            reqData.PushProperty(PropertyKey.LocationId, updateModeParam.LocationId);
            reqData.PushProperty(PropertyKey.SceneId, updateModeParam.SceneId);
            reqData.PushProperty(PropertyKey.SceneJson, updateModeParam.SceneJson);
            return reqData;
        }

        /// <summary>
        /// Builder registered under the ExecuteScene key. It logs the mode type before checking it,
        /// so an unsupported type still leaves a log line before the exception.
        /// </summary>
        static PropertyList ExecuteMode(RequestParam param)
        {
            ExecuteModeParam excuteModeParam = param as ExecuteModeParam;
            ExceptionUtil.IfParamNullThrow(excuteModeParam);

            DetailLogger.Info(string.Format("ModeType: {0}",excuteModeParam.Type));

            // The list is created before the type check. On the throw path it is never returned
            // and is simply dropped.
            var reqData = new PropertyList(excuteModeParam.RequestName);
            // Only Scene builds a request. Any other Type value throws NotSupportedException,
            // so nothing is sent for it.
            if (excuteModeParam.Type == (int)ModeType.Scene)
            {
                // The check compares Type with ModeType.Scene cast to int, so Type holds the
                // numeric value of the mode. For a scene, both the location and the scene id are
                // sent.
                reqData.PushProperty(PropertyKey.LocationId, excuteModeParam.LocationId);
                reqData.PushProperty(PropertyKey.SceneId, excuteModeParam.SceneId);
            }
            else
            {
                throw new NotSupportedException("Routine Type is not supported");
            }

            return reqData;
        }

        /// <summary>
        /// Turns a routine on or off. Enable is logged first and then pushed as RoutineEnable,
        /// alongside the location and routine ids.
        /// </summary>
        static PropertyList UpdateRoutineEnableStatus(RequestParam param)
        {
            UpdateRoutineEnableStatusParam updateRoutineEnableStatusParam = param as UpdateRoutineEnableStatusParam;
            ExceptionUtil.IfParamNullThrow(updateRoutineEnableStatusParam);

            DetailLogger.Info(string.Format("Enable: {0}",updateRoutineEnableStatusParam.Enable));

            var reqData = new PropertyList(updateRoutineEnableStatusParam.RequestName);
            reqData.PushProperty(PropertyKey.LocationId, updateRoutineEnableStatusParam.LocationId);
            reqData.PushProperty(PropertyKey.RoutineId, updateRoutineEnableStatusParam.RoutineId);
            reqData.PushProperty(PropertyKey.RoutineEnable, updateRoutineEnableStatusParam.Enable);
            return reqData;
        }

        /// <summary>
        /// Creates a room by name inside a location; no room id exists yet, so only LocationId and
        /// RoomName are sent.
        /// </summary>
        static PropertyList CreateRoom(RequestParam param)
        {
            CreateRoomParam createRoomParam = param as CreateRoomParam;
            ExceptionUtil.IfParamNullThrow(createRoomParam);

            var reqData = new PropertyList(createRoomParam.RequestName);
            reqData.PushProperty(PropertyKey.LocationId, createRoomParam.LocationId);
            reqData.PushProperty(PropertyKey.RoomName, createRoomParam.RoomName);
            return reqData;
        }

        /// <summary>
        /// Deletes a room identified by location and room id.
        /// </summary>
        static PropertyList DeleteRoom(RequestParam param)
        {
            DeleteRoomParam deleteRoomParam = param as DeleteRoomParam;
            ExceptionUtil.IfParamNullThrow(deleteRoomParam);

            var reqData = new PropertyList(deleteRoomParam.RequestName);
            reqData.PushProperty(PropertyKey.LocationId, deleteRoomParam.LocationId);
            reqData.PushProperty(PropertyKey.RoomId, deleteRoomParam.RoomId);
            return reqData;
        }

        /// <summary>
        /// Renaming needs all three values: the location, the room to rename and the new name.
        /// RoomName is the same key CreateRoom sends.
        /// </summary>
        static PropertyList ChangeRoomName(RequestParam param)
        {
            ChangeRoomNameParam changeRoomNameReqParam = param as ChangeRoomNameParam;
            ExceptionUtil.IfParamNullThrow(changeRoomNameReqParam);

            var reqData = new PropertyList(changeRoomNameReqParam.RequestName);
            reqData.PushProperty(PropertyKey.LocationId, changeRoomNameReqParam.LocationId);
            reqData.PushProperty(PropertyKey.RoomId, changeRoomNameReqParam.RoomId);
            reqData.PushProperty(PropertyKey.RoomName, changeRoomNameReqParam.RoomName);
            return reqData;
        }

        /// <summary>
        /// Moves several devices into one room. The device ids travel as a single comma-joined
        /// string, and the count is sent separately as DevicesSize.
        /// </summary>
        static PropertyList MoveDevices(RequestParam param)
        {
            MoveDevicesParam moveDevicesParam = param as MoveDevicesParam;
            ExceptionUtil.IfParamNullThrow(moveDevicesParam);

            var reqData = new PropertyList(moveDevicesParam.RequestName);
            // Aggregate without a seed joins from left to right: ["a", "b", "c"] gives "a,b" and
            // then "a,b,c", and a single id comes back unchanged with no comma. An empty
            // DeviceIdList throws InvalidOperationException and a null one throws
            // ArgumentNullException, both before any property is pushed.
            string devicesId = moveDevicesParam.DeviceIdList.Aggregate((x, y) => x + "," + y);
            reqData.PushProperty(PropertyKey.DeviceIds, devicesId);
            reqData.PushProperty(PropertyKey.LocationId, moveDevicesParam.LocationId);
            reqData.PushProperty(PropertyKey.RoomId, moveDevicesParam.RoomId);
            // DevicesSize is taken from the parameter as given. Nothing here compares it with the
            // number of ids joined above.
            reqData.PushProperty(PropertyKey.DevicesSize, moveDevicesParam.DevicesSize);
            return reqData;
        }

        /// <summary>
        /// Device-level requests key on DeviceId alone, with no LocationId, unlike the room and
        /// scene builders above.
        /// </summary>
        static PropertyList DeleteDevice(RequestParam param)
        {
            DeleteDeviceParam deleteDeviceParam = param as DeleteDeviceParam;
            ExceptionUtil.IfParamNullThrow(deleteDeviceParam);

            var reqData = new PropertyList(deleteDeviceParam.RequestName);
            reqData.PushProperty(PropertyKey.DeviceId, deleteDeviceParam.DeviceId);
            return reqData;
        }

        /// <summary>
        /// A rename sends the device id and the new name under DeviceName.
        /// </summary>
        static PropertyList ChangeDeviceName(RequestParam param)
        {
            ChangeDeviceNameParam changeDeviceNameParam = param as ChangeDeviceNameParam;
            ExceptionUtil.IfParamNullThrow(changeDeviceNameParam);

            var reqData = new PropertyList(changeDeviceNameParam.RequestName);
            reqData.PushProperty(PropertyKey.DeviceId, changeDeviceNameParam.DeviceId);
            reqData.PushProperty(PropertyKey.DeviceName, changeDeviceNameParam.DeviceName);
            return reqData;
        }

        /// <summary>
        /// Every favorite builder sends LocationId. CreateFavorite adds a single FavoriteInfo,
        /// DeleteFavorite adds a FavoriteId, and ReplaceFavorite sends a FavoriteInfoArray.
        /// </summary>
        static PropertyList CreateFavorite(RequestParam param)
        {
            CreateFavoriteParam createFavoriteParam = param as CreateFavoriteParam;
            ExceptionUtil.IfParamNullThrow(createFavoriteParam);

            var reqData = new PropertyList(createFavoriteParam.RequestName);
            reqData.PushProperty(PropertyKey.LocationId, createFavoriteParam.LocationId);
            reqData.PushProperty(PropertyKey.FavoriteInfo, createFavoriteParam.FavoriteInfo);
            return reqData;
        }

        static PropertyList DeleteFavorite(RequestParam param)
        {
            DeleteFavoriteParam deleteFavoriteParam = param as DeleteFavoriteParam;
            ExceptionUtil.IfParamNullThrow(deleteFavoriteParam);

            var reqData = new PropertyList(deleteFavoriteParam.RequestName);
            reqData.PushProperty(PropertyKey.LocationId, deleteFavoriteParam.LocationId);
            reqData.PushProperty(PropertyKey.FavoriteId, deleteFavoriteParam.FavoriteId);
            return reqData;
        }

        /// <summary>
        /// The whole FavoriteInfoArray goes under one key in a single request, not as one request
        /// per entry.
        /// </summary>
        static PropertyList ReplaceFavorite(RequestParam param)
        {
            ReplaceFavoriteParam replaceFavoriteParam = param as ReplaceFavoriteParam;
            ExceptionUtil.IfParamNullThrow(replaceFavoriteParam);

            var reqData = new PropertyList(replaceFavoriteParam.RequestName);
            reqData.PushProperty(PropertyKey.LocationId, replaceFavoriteParam.LocationId);
            reqData.PushProperty(PropertyKey.FavoriteInfoArray, replaceFavoriteParam.FavoriteInfoArray);
            return reqData;
        }

        /// <summary>
        /// Listing favorites needs only the location.
        /// </summary>
        static PropertyList GetFavoriteList(RequestParam param)
        {
            GetFavoriteListParam getFavoriteListParam = param as GetFavoriteListParam;
            ExceptionUtil.IfParamNullThrow(getFavoriteListParam);

            var reqData = new PropertyList(getFavoriteListParam.RequestName);
            reqData.PushProperty(PropertyKey.LocationId, getFavoriteListParam.LocationId);
            return reqData;
        }

        /// <summary>
        /// Icon lookup for one device, keyed by DeviceId. The scene variant below sends no
        /// properties at all.
        /// </summary>
        static PropertyList GetDeviceIconInfo(RequestParam param)
        {
            GetDeviceIconInfoParam getDeviceIconInfoParam = param as GetDeviceIconInfoParam;
            ExceptionUtil.IfParamNullThrow(getDeviceIconInfoParam);

            var reqData = new PropertyList(getDeviceIconInfoParam.RequestName);
            reqData.PushProperty(PropertyKey.DeviceId, getDeviceIconInfoParam.DeviceId);
            return reqData;
        }

        /// <summary>
        /// Sends only the request name. The cast and check still run, so a parameter of the wrong
        /// type still reaches IfParamNullThrow as null even though none of its fields are read.
        /// </summary>
        static PropertyList GetSceneIconInfo(RequestParam param)
        {
            GetSceneIconInfoParam getSceneIconInfoParam = param as GetSceneIconInfoParam;
            ExceptionUtil.IfParamNullThrow(getSceneIconInfoParam);

            var reqData = new PropertyList(getSceneIconInfoParam.RequestName);
            return reqData;
        }

        /// <summary>
        /// Uses FavoriteMigrationStatusKey.LocationId instead of PropertyKey.LocationId, so the key
        /// comes from that class and not from the shared PropertyKey set.
        /// </summary>
        static PropertyList GetFavoriteMigrationStatus(RequestParam param)
        {
            GetFavoriteMigrationStatusParam getFavoriteMigrationStatusParam = param as GetFavoriteMigrationStatusParam;
            ExceptionUtil.IfParamNullThrow(getFavoriteMigrationStatusParam);

            var reqData = new PropertyList(getFavoriteMigrationStatusParam.RequestName);
            reqData.PushProperty(FavoriteMigrationStatusKey.LocationId, getFavoriteMigrationStatusParam.LocationId);
            return reqData;
        }

        /// <summary>
        /// The set variant takes both of its keys from UpdateFavoriteMigrationStatusKey, which is a
        /// third key class, distinct from the one the get variant uses.
        /// </summary>
        static PropertyList SetFavoriteMigrationStatus(RequestParam param)
        {
            SetFavoriteMigrationStatusParam setFavoriteMigrationStatusParam = param as SetFavoriteMigrationStatusParam;
            ExceptionUtil.IfParamNullThrow(setFavoriteMigrationStatusParam);

            var reqData = new PropertyList(setFavoriteMigrationStatusParam.RequestName);
            reqData.PushProperty(UpdateFavoriteMigrationStatusKey.LocationId, setFavoriteMigrationStatusParam.LocationId);
            reqData.PushProperty(UpdateFavoriteMigrationStatusKey.FavoriteMigrationStatusInfo,
                                                                 setFavoriteMigrationStatusParam.FavoriteMigrationStatusInfo);
            return reqData;
        }

        /// <summary>
        /// Asks for hub information with nothing but the request name.
        /// </summary>
        static PropertyList GetHubInfo(RequestParam param)
        {
            GetHubInfoParam getHubInfoParam = param as GetHubInfoParam;
            ExceptionUtil.IfParamNullThrow(getHubInfoParam);

            var reqData = new PropertyList(getHubInfoParam.RequestName);
            return reqData;
        }

        /// <summary>
        /// Registered under SmartThingsPropertyName.ResetDongle but expects a ResetHubDongleParam.
        /// Only the request name is sent.
        /// </summary>
        static PropertyList ResetDongle(RequestParam param)
        {
            ResetHubDongleParam resetDongleParam = param as ResetHubDongleParam;
            ExceptionUtil.IfParamNullThrow(resetDongleParam);

            var reqData = new PropertyList(resetDongleParam.RequestName);
            return reqData;
        }

        /// <summary>
        /// Onboarding puts the location and room under HubLocationId and HubRoomId, not under the
        /// LocationId and RoomId keys that the other builders use.
        /// </summary>
        static PropertyList StartHubOnboarding(RequestParam param)
        {
            StartHubOnboardingParam reqParam = param as StartHubOnboardingParam;
            ExceptionUtil.IfParamNullThrow(reqParam);

            var reqData = new PropertyList(reqParam.RequestName);
            reqData.PushProperty(PropertyKey.HubLocationId, reqParam.LocationId);
            reqData.PushProperty(PropertyKey.HubRoomId, reqParam.RoomId);
            return reqData;
        }

        /// <summary>
        /// Stopping onboarding and resetting the hub send no fields beyond the request name.
        /// </summary>
        static PropertyList StopHubOnboarding(RequestParam param)
        {
            StopHubOnboardingParam stopHubOnboardingParam = param as StopHubOnboardingParam;
            ExceptionUtil.IfParamNullThrow(stopHubOnboardingParam);
            var reqData = new PropertyList(stopHubOnboardingParam.RequestName);
            return reqData;
        }

        static PropertyList ResetHub(RequestParam param)
        {
            ResetHubParam reqParam = param as ResetHubParam;
            ExceptionUtil.IfParamNullThrow(reqParam);
            var reqData = new PropertyList(reqParam.RequestName);
            return reqData;
        }

        /// <summary>
        /// Starts device discovery on one hub at one location for a caller-chosen duration.
        /// </summary>
        static PropertyList StartHubDeviceDiscovery(RequestParam param)
        {
            StartHubDeviceDiscoveryParam startHubdeviceDiscoveryParam = param as StartHubDeviceDiscoveryParam;
            ExceptionUtil.IfParamNullThrow(startHubdeviceDiscoveryParam);

            var reqData = new PropertyList(startHubdeviceDiscoveryParam.RequestName);
            reqData.PushProperty(PropertyKey.LocationId, startHubdeviceDiscoveryParam.LocationId);
            reqData.PushProperty(PropertyKey.HubId, startHubdeviceDiscoveryParam.HubId);
            // discoveryTime is read from a lowercase member of the parameter and sent as
            // HubDiscoveryTimeout. Nothing converts it here, so it goes out in whatever unit the
            // parameter holds.
            reqData.PushProperty(PropertyKey.HubDiscoveryTimeout, startHubdeviceDiscoveryParam.discoveryTime);
            return reqData;
        }

        /// <summary>
        /// Stop mirrors start, with the same location and hub id but no timeout.
        /// </summary>
        static PropertyList StopHubDeviceDiscovery(RequestParam param)
        {
            StopHubDeviceDiscoveryParam stopHubdeviceDiscoveryParam = param as StopHubDeviceDiscoveryParam;
            ExceptionUtil.IfParamNullThrow(stopHubdeviceDiscoveryParam);

            var reqData = new PropertyList(stopHubdeviceDiscoveryParam.RequestName);
            reqData.PushProperty(PropertyKey.LocationId, stopHubdeviceDiscoveryParam.LocationId);
            reqData.PushProperty(PropertyKey.HubId, stopHubdeviceDiscoveryParam.HubId);
            return reqData;
        }

        /// <summary>
        /// The four URL builders that follow differ only in parameter type and request name. Each
        /// one sends a single DeviceId.
        /// </summary>
        static PropertyList GetAvpCameraUrl(RequestParam param)
        {
            GetAvpCameraUrlRequestParam getAvpCameraUrlRequestParam = param as GetAvpCameraUrlRequestParam;
            ExceptionUtil.IfParamNullThrow(getAvpCameraUrlRequestParam);

            var reqData = new PropertyList(getAvpCameraUrlRequestParam.RequestName);
            reqData.PushProperty(PropertyKey.DeviceId, getAvpCameraUrlRequestParam.DeviceId);
            return reqData;
        }

        static PropertyList GetNoneAvpCameraUrl(RequestParam param)
        {
            GetNoneAvpCameraUrlRequestParam getNoneAvpCameraUrlRequestParam = param as GetNoneAvpCameraUrlRequestParam;
            ExceptionUtil.IfParamNullThrow(getNoneAvpCameraUrlRequestParam);

            var reqData = new PropertyList(getNoneAvpCameraUrlRequestParam.RequestName);
            reqData.PushProperty(PropertyKey.DeviceId, getNoneAvpCameraUrlRequestParam.DeviceId);
            return reqData;
        }

        static PropertyList GetRingDoorbellUrl(RequestParam param)
        {
            GetRingDoorbellUrlRequestParam getRingDoorbellUrlRequestParam = param as GetRingDoorbellUrlRequestParam;
            ExceptionUtil.IfParamNullThrow(getRingDoorbellUrlRequestParam);

            var reqData = new PropertyList(getRingDoorbellUrlRequestParam.RequestName);
            reqData.PushProperty(PropertyKey.DeviceId, getRingDoorbellUrlRequestParam.DeviceId);
            return reqData;
        }

        static PropertyList GetRefrigeratorInnerviewUrl(RequestParam param)
        {
            GetRefrigeratorInnerviewRequestParam reqParam = param as GetRefrigeratorInnerviewRequestParam;
            ExceptionUtil.IfParamNullThrow(reqParam);

            var reqData = new PropertyList(reqParam.RequestName);
            reqData.PushProperty(PropertyKey.DeviceId, reqParam.DeviceId);
            return reqData;
        }

        /// <summary>
        /// Set and unset send the same pair: DeviceId, and NotiType under CameraNotificationType.
        /// Only the request name tells the two apart.
        /// </summary>
        static PropertyList SetCameraNotification(RequestParam param)
        {
            SetCameraNotificationParam setCameraNotificationParam = param as SetCameraNotificationParam;
            ExceptionUtil.IfParamNullThrow(setCameraNotificationParam);

            var reqData = new PropertyList(setCameraNotificationParam.RequestName);
            reqData.PushProperty(PropertyKey.DeviceId, setCameraNotificationParam.DeviceId);
            reqData.PushProperty(PropertyKey.CameraNotificationType, setCameraNotificationParam.NotiType);
            return reqData;
        }

        static PropertyList UnsetCameraNotification(RequestParam param)
        {
            UnsetCameraNotificationParam unsetCameraNotificationParam = param as UnsetCameraNotificationParam;
            ExceptionUtil.IfParamNullThrow(unsetCameraNotificationParam);

            var reqData = new PropertyList(unsetCameraNotificationParam.RequestName);
            reqData.PushProperty(PropertyKey.DeviceId, unsetCameraNotificationParam.DeviceId);
            reqData.PushProperty(PropertyKey.CameraNotificationType, unsetCameraNotificationParam.NotiType);
            return reqData;
        }

        /// <summary>
        /// Registers push delivery details: provider, registration id, app id and locale, each
        /// under its own key.
        /// </summary>
        static PropertyList SetThirdPartyNotification(RequestParam param)
        {
            SetNotificationParam setNotificationParam = param as SetNotificationParam;
            ExceptionUtil.IfParamNullThrow(setNotificationParam);

            var reqData = new PropertyList(setNotificationParam.RequestName);
            reqData.PushProperty(PropertyKey.PushProvider, setNotificationParam.PushProvider);
            reqData.PushProperty(PropertyKey.PushRegId, setNotificationParam.PushRegId);
            reqData.PushProperty(PropertyKey.PushAppId, setNotificationParam.PushAppId);
            reqData.PushProperty(PropertyKey.Locale, setNotificationParam.Locale);
            return reqData;
        }

        /// <summary>
        /// BlockDeviceIdsJson is forwarded whole under BlockDeviceIds and is not parsed here.
        /// </summary>
        static PropertyList SetThirdPartyNotificationStatus(RequestParam param)
        {
            SetNotificationStatusParam setNotificationStatusParam = param as SetNotificationStatusParam;
            ExceptionUtil.IfParamNullThrow(setNotificationStatusParam);

            var reqData = new PropertyList(setNotificationStatusParam.RequestName);
            reqData.PushProperty(PropertyKey.BlockDeviceIds, setNotificationStatusParam.BlockDeviceIdsJson);
            return reqData;
        }

        /// <summary>
        /// Reads the notification status with no fields beyond the request name.
        /// </summary>
        static PropertyList GetThirdPartyNotificationStatus(RequestParam param)
        {
            GetNotificationStatusParam getNotificationStatusParam = param as GetNotificationStatusParam;
            ExceptionUtil.IfParamNullThrow(getNotificationStatusParam);

            var reqData = new PropertyList(getNotificationStatusParam.RequestName);
            return reqData;
        }

        /// <summary>
        /// Registered under GetInstalledServiceAppInfo. It sends only LocationId.
        /// </summary>
        static PropertyList GetLifes(RequestParam param)
        {
            GetLifesParam getLifesParam = param as GetLifesParam;
            ExceptionUtil.IfParamNullThrow(getLifesParam);

            var reqData = new PropertyList(getLifesParam.RequestName);
            reqData.PushProperty(PropertyKey.LocationId, getLifesParam.LocationId);
            return reqData;
        }

        /// <summary>
        /// Energy information is requested by InstalledAppId, not by device or location.
        /// </summary>
        static PropertyList GetEnergyInfo(RequestParam param)
        {
            GetEnergyInfoParam getEnergyInfoParam = param as GetEnergyInfoParam;
            ExceptionUtil.IfParamNullThrow(getEnergyInfoParam);

            var reqData = new PropertyList(getEnergyInfoParam.RequestName);
            reqData.PushProperty(PropertyKey.InstalledAppId, getEnergyInfoParam.InstalledAppId);
            return reqData;
        }

        /// <summary>
        /// Onboards an IR device. IrPropertyKey keys carry the codeset, brand, device type, display
        /// name and parent id, and PropertyKey keys carry the location and room. BrandName goes out
        /// as Brand and OcfDeviceType as DeviceType.
        /// </summary>
        static PropertyList OnboardIrDevice(RequestParam param)
        {
            CreateIrDeviceParam reqParam = param as CreateIrDeviceParam;
            ExceptionUtil.IfParamNullThrow(reqParam);

            var reqData = new PropertyList(reqParam.RequestName);
            reqData.PushProperty(IrPropertyKey.Codeset, reqParam.Codeset);
            reqData.PushProperty(IrPropertyKey.Brand, reqParam.BrandName);
            reqData.PushProperty(IrPropertyKey.DeviceType, reqParam.OcfDeviceType);
            reqData.PushProperty(IrPropertyKey.DisplayName, reqParam.DisplayName);
            reqData.PushProperty(IrPropertyKey.ParentId, reqParam.ParentId);
            reqData.PushProperty(PropertyKey.LocationId, reqParam.LocationId);
            reqData.PushProperty(PropertyKey.RoomId, reqParam.RoomId);
            // AirconStateJson is pushed for every onboarded device, whatever its device type.
            reqData.PushProperty(IrPropertyKey.AirconState, reqParam.AirconStateJson);

            return reqData;
        }

        /// <summary>
        /// The get variant sends only the request name.
        /// </summary>
        static PropertyList GetWifiLockerUserSetting(RequestParam param)
        {
            GetWifiLockerUserSettingParam reqParam = param as GetWifiLockerUserSettingParam;
            ExceptionUtil.IfParamNullThrow(reqParam);

            var reqData = new PropertyList(reqParam.RequestName);
            return reqData;
        }

        /// <summary>
        /// The set variant sends the parameter's Request member whole under
        /// WifiLockerUserSettingInfo.
        /// </summary>
        static PropertyList SetWifiLockerUserSetting(RequestParam param)
        {
            SetWifiLockerUserSettingParam reqParam = param as SetWifiLockerUserSettingParam;
            ExceptionUtil.IfParamNullThrow(reqParam);

            var reqData = new PropertyList(reqParam.RequestName);
            reqData.PushProperty(PropertyKey.WifiLockerUserSettingInfo, reqParam.Request);
            return reqData;
        }

        /// <summary>
        /// Reports a usage event as four separate properties: category, action, label and metadata.
        /// </summary>
        static PropertyList SendActiveUserEvent(RequestParam param)
        {
            SendActiveUserEventParam reqParam = param as SendActiveUserEventParam;
            ExceptionUtil.IfParamNullThrow(reqParam);

            var reqData = new PropertyList(reqParam.RequestName);
            reqData.PushProperty(PropertyKey.ActiveUserEventCategory, reqParam.Category);
            reqData.PushProperty(PropertyKey.ActiveUserEventAction, reqParam.Action);
            reqData.PushProperty(PropertyKey.ActiveUserEventLabel, reqParam.Label);
            reqData.PushProperty(PropertyKey.ActiveUserEventMetadata, reqParam.Metadata);
            return reqData;
        }

        /// <summary>
        /// Reads one capability of one component on a device. ExecuteCommand sends the same three
        /// keys plus Command and Argument.
        /// </summary>
        static PropertyList GetCapabilityStatus(RequestParam param)
        {
            GetCapabilityStatusParam reqParam = param as GetCapabilityStatusParam;
            ExceptionUtil.IfParamNullThrow(reqParam);

            var reqData = new PropertyList(reqParam.RequestName);
            reqData.PushProperty(PropertyKey.DeviceId, reqParam.DeviceId);
            reqData.PushProperty(PropertyKey.Component, reqParam.Component);
            reqData.PushProperty(PropertyKey.Capability, reqParam.Capability);
            return reqData;
        }

        /// <summary>
        /// Runs a command on a device capability. Argument is forwarded as the parameter holds it,
        /// with no formatting here.
        /// </summary>
        static PropertyList ExecuteCommand(RequestParam param)
        {
            ExecuteCommandParam reqParam = param as ExecuteCommandParam;
            ExceptionUtil.IfParamNullThrow(reqParam);

            var reqData = new PropertyList(reqParam.RequestName);
            reqData.PushProperty(PropertyKey.DeviceId, reqParam.DeviceId);
            reqData.PushProperty(PropertyKey.Component, reqParam.Component);
            reqData.PushProperty(PropertyKey.Capability, reqParam.Capability);
            reqData.PushProperty(PropertyKey.Command, reqParam.Command);
            reqData.PushProperty(PropertyKey.Argument, reqParam.Argument);
            return reqData;
        }

        /// <summary>
        /// Across the four locksmith builders, create and update send Key and Value, while get and
        /// delete send only Key. All four share the same two keys.
        /// </summary>
        static PropertyList CreateLocksmithKeyValue(RequestParam param)
        {
            CreateLocksmithKeyValueParam reqParam = param as CreateLocksmithKeyValueParam;
            ExceptionUtil.IfParamNullThrow(reqParam);

            var reqData = new PropertyList(reqParam.RequestName);
            reqData.PushProperty(PropertyKey.LocksmithKey, reqParam.Key);
            reqData.PushProperty(PropertyKey.LocksmithValue, reqParam.Value);
            return reqData;
        }

        /// <summary>
        /// Looks up a stored value by its key alone.
        /// </summary>
        static PropertyList GetLocksmithKeyValue(RequestParam param)
        {
            GetLocksmithKeyValueParam reqParam = param as GetLocksmithKeyValueParam;
            ExceptionUtil.IfParamNullThrow(reqParam);

            var reqData = new PropertyList(reqParam.RequestName);
            reqData.PushProperty(PropertyKey.LocksmithKey, reqParam.Key);
            return reqData;
        }

        /// <summary>
        /// Update carries the same key and value pair as create; only the request name differs.
        /// </summary>
        static PropertyList UpdateLocksmithKeyValue(RequestParam param)
        {
            UpdateLocksmithKeyValueParam reqParam = param as UpdateLocksmithKeyValueParam;
            ExceptionUtil.IfParamNullThrow(reqParam);

            var reqData = new PropertyList(reqParam.RequestName);
            reqData.PushProperty(PropertyKey.LocksmithKey, reqParam.Key);
            reqData.PushProperty(PropertyKey.LocksmithValue, reqParam.Value);
            return reqData;
        }

        /// <summary>
        /// Delete, like get, needs only the key.
        /// </summary>
        static PropertyList DeleteLocksmithKeyValue(RequestParam param)
        {
            DeleteLocksmithKeyValueParam reqParam = param as DeleteLocksmithKeyValueParam;
            ExceptionUtil.IfParamNullThrow(reqParam);

            var reqData = new PropertyList(reqParam.RequestName);
            reqData.PushProperty(PropertyKey.LocksmithKey, reqParam.Key);
            return reqData;
        }

        /// <summary>
        /// Selects server environments for the IoT cloud and the UI metadata.
        /// </summary>
        static PropertyList SetServerEnv(RequestParam param)
        {
            SetServerEnvParam setServerEnvParam = param as SetServerEnvParam;
            ExceptionUtil.IfParamNullThrow(setServerEnvParam);

            var reqData = new PropertyList(setServerEnvParam.RequestName);
            // IotCloud and UiMeta are cast to int before they are pushed, so the numeric value is
            // what is sent.
            reqData.PushProperty(PropertyKey.EnvIotCloud, (int)setServerEnvParam.IotCloud);
            reqData.PushProperty(PropertyKey.EnvUiMeta, (int)setServerEnvParam.UiMeta);
            return reqData;
        }

        /// <summary>
        /// Switches the input source. This is the only builder that uses SourcePropertyKey.
        /// </summary>
        static PropertyList SwitchSource(RequestParam param)
        {
            SwitchSourceParam switchSourceParam = param as SwitchSourceParam;
            ExceptionUtil.IfParamNullThrow(switchSourceParam);

            var reqData = new PropertyList(switchSourceParam.RequestName);
            // The parameter's Uid is sent under the DeviceId key of SourcePropertyKey.
            reqData.PushProperty(SourcePropertyKey.DeviceId, switchSourceParam.Uid);
            return reqData;
        }

        /// <summary>
        /// Shows or hides an IR device identified by its codeset; IsVisible is sent under Visible.
        /// </summary>
        static PropertyList UpdateVisibility(RequestParam param)
        {
            SetIrVisibilityParam irVisibilityParam = param as SetIrVisibilityParam;
            ExceptionUtil.IfParamNullThrow(irVisibilityParam);

            var reqData = new PropertyList(irVisibilityParam.RequestName);
            reqData.PushProperty(IrPropertyKey.Codeset, irVisibilityParam.Codeset);
            reqData.PushProperty(IrPropertyKey.Visible, irVisibilityParam.IsVisible);
            return reqData;
        }

        /// <summary>
        /// Sends an IR command for a codeset and a device type.
        /// </summary>
        static PropertyList BlastIr(RequestParam param)
        {
            BlastIrParam blastIrParam = param as BlastIrParam;
            ExceptionUtil.IfParamNullThrow(blastIrParam);

            var reqData = new PropertyList(blastIrParam.RequestName);
            reqData.PushProperty(IrPropertyKey.Codeset, blastIrParam.Codeset);
            reqData.PushProperty(IrPropertyKey.DeviceType, blastIrParam.DeviceType);
            // IrCommand is converted with ToString, so the service receives its text form; for an
            // enum value that text is the member name.
            reqData.PushProperty(IrPropertyKey.IrCommand, blastIrParam.IrCommand.ToString());

            return reqData;
        }

        /// <summary>
        /// Reads the stored air conditioner state for one codeset.
        /// </summary>
        static PropertyList GetAirconState(RequestParam param)
        {
            GetAirconStateParam getAirconStateParam = param as GetAirconStateParam;
            ExceptionUtil.IfParamNullThrow(getAirconStateParam);

            var reqData = new PropertyList(getAirconStateParam.RequestName);
            reqData.PushProperty(IrPropertyKey.Codeset, getAirconStateParam.Codeset);
            return reqData;
        }

        /// <summary>
        /// Adds an IR device using the values held in the nested IrDeviceParam object.
        /// </summary>
        static PropertyList AddIrDevice(RequestParam param)
        {
            AddIrDeviceParam addIrDeviceParam = param as AddIrDeviceParam;
            ExceptionUtil.IfParamNullThrow(addIrDeviceParam);

            var reqData = new PropertyList(addIrDeviceParam.RequestName);
            // All seven values come from IrDeviceParam. If it is a null reference, this first
            // access throws NullReferenceException and nothing else is pushed. Index goes out as
            // DeviceIndex, the key RemoveIrDevice sends together with Codeset.
            reqData.PushProperty(IrPropertyKey.Codeset, addIrDeviceParam.IrDeviceParam.Codeset);
            reqData.PushProperty(IrPropertyKey.Name, addIrDeviceParam.IrDeviceParam.Name);
            reqData.PushProperty(IrPropertyKey.DeviceType, addIrDeviceParam.IrDeviceParam.DeviceType);
            reqData.PushProperty(IrPropertyKey.DetectionType, addIrDeviceParam.IrDeviceParam.DetectionType);
            reqData.PushProperty(IrPropertyKey.Visible, addIrDeviceParam.IrDeviceParam.Visible);
            reqData.PushProperty(IrPropertyKey.ControlState, addIrDeviceParam.IrDeviceParam.ControlState);
            reqData.PushProperty(IrPropertyKey.DeviceIndex, addIrDeviceParam.IrDeviceParam.Index);

            return reqData;
        }

        /// <summary>
        /// Removal names the device by codeset plus index, not by a device id.
        /// </summary>
        static PropertyList RemoveIrDevice(RequestParam param)
        {
            RemoveIrDeviceParam removeIrDeviceParam = param as RemoveIrDeviceParam;
            ExceptionUtil.IfParamNullThrow(removeIrDeviceParam);

            var reqData = new PropertyList(removeIrDeviceParam.RequestName);
            reqData.PushProperty(IrPropertyKey.Codeset, removeIrDeviceParam.Codeset);
            reqData.PushProperty(IrPropertyKey.DeviceIndex, removeIrDeviceParam.Index);

            return reqData;
        }

        /// <summary>
        /// Unlike every other builder, this one does no cast, so any RequestParam subtype passes
        /// the check. Only the request name is sent.
        /// </summary>
        static PropertyList GetManualDeviceTypes(RequestParam param)
        {
            ExceptionUtil.IfParamNullThrow(param);

            var reqData = new PropertyList(param.RequestName);
            return reqData;
        }

        /// <summary>
        /// Asks for the brand list of one IR device type.
        /// </summary>
        static PropertyList GetManualBrands(RequestParam param)
        {
            GetManualBrandsParam getManualBrandsParam = param as GetManualBrandsParam;
            ExceptionUtil.IfParamNullThrow(getManualBrandsParam);

            var reqData = new PropertyList(getManualBrandsParam.RequestName);
            reqData.PushProperty(IrPropertyKey.DeviceType, getManualBrandsParam.IrDeviceType);
            return reqData;
        }

        /// <summary>
        /// Asks for the device list narrowed by both device type and brand, using the same
        /// IrPropertyKey keys that GetManualBrands and OnboardIrDevice send.
        /// </summary>
        static PropertyList GetManualDevices(RequestParam param)
        {
            GetManualDevicesParam getManualDevicesParam = param as GetManualDevicesParam;
            ExceptionUtil.IfParamNullThrow(getManualDevicesParam);

            var reqData = new PropertyList(getManualDevicesParam.RequestName);
            reqData.PushProperty(IrPropertyKey.DeviceType, getManualDevicesParam.IrDeviceType);
            reqData.PushProperty(IrPropertyKey.Brand, getManualDevicesParam.Brand);
            return reqData;
        }

        /// <summary>
        /// Each Bluetooth builder sends one MAC address under BtPropertyKey.Mac. Connect and
        /// disconnect for HID and audio, and bond removal, differ only in parameter type and
        /// request name.
        /// </summary>
        private static PropertyList ConnectHid(RequestParam param)
        {
            ConnectHidParam connectHidParam = param as ConnectHidParam;
            ExceptionUtil.IfParamNullThrow(connectHidParam);

            var reqData = new PropertyList(connectHidParam.RequestName);
            reqData.PushProperty(BtPropertyKey.Mac, connectHidParam.Mac);
            return reqData;
        }

        /// <summary>
        /// Disconnects the HID profile for the given MAC.
        /// </summary>
        private static PropertyList DisconnectHid(RequestParam param)
        {
            DisconnectHidParam disconnectHidParam = param as DisconnectHidParam;
            ExceptionUtil.IfParamNullThrow(disconnectHidParam);

            var reqData = new PropertyList(disconnectHidParam.RequestName);
            reqData.PushProperty(BtPropertyKey.Mac, disconnectHidParam.Mac);
            return reqData;
        }

        /// <summary>
        /// Connects the audio profile for the given MAC.
        /// </summary>
        private static PropertyList ConnectAudio(RequestParam param)
        {
            ConnectAudioParam connectAudioParam = param as ConnectAudioParam;
            ExceptionUtil.IfParamNullThrow(connectAudioParam);

            var reqData = new PropertyList(connectAudioParam.RequestName);
            reqData.PushProperty(BtPropertyKey.Mac, connectAudioParam.Mac);
            return reqData;
        }

        /// <summary>
        /// Disconnects the audio profile for the given MAC.
        /// </summary>
        private static PropertyList DisconnectAudio(RequestParam param)
        {
            DisconnectAudioParam disconnectAudioParam = param as DisconnectAudioParam;
            ExceptionUtil.IfParamNullThrow(disconnectAudioParam);

            var reqData = new PropertyList(disconnectAudioParam.RequestName);
            reqData.PushProperty(BtPropertyKey.Mac, disconnectAudioParam.Mac);
            return reqData;
        }

        /// <summary>
        /// Removes the bond with the device at the given MAC.
        /// </summary>
        private static PropertyList RemoveBond(RequestParam param)
        {
            RemoveBondParam removeBondParam = param as RemoveBondParam;
            ExceptionUtil.IfParamNullThrow(removeBondParam);

            var reqData = new PropertyList(removeBondParam.RequestName);
            reqData.PushProperty(BtPropertyKey.Mac, removeBondParam.Mac);
            return reqData;
        }
    }
}
