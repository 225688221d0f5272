/*
 * Bridges a mobile app and the floor-map model: JSON requests arrive through the app data channel,
 * and JSON replies are sent back the same way. DataReceiveCb parses the request type and hands the
 * data to one handler per type. Each handler parses fields into shared state (version, mobile
 * device id, location id), rejects requests with the wrong version or from a limited-access
 * location through ResponseFailure, and otherwise starts work on the map controller or things
 * controller. Replies come from two places: the internal response methods, which take a FloorMap,
 * and the room events subscribed in Bind, which drive EditRoomResponse. Delete and save both read
 * floorMapvalue, so they rely on an earlier LoadMapResponse having stored it for the same
 * location.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using ZenlaLix.Common;
using ZenlaLix.MapData;
using RendaVan.Common;
using RendaVan.STModel;
using RendaVan.STMapModel.MapBuilder.Common;
using RendaVan.STMapModel.MapBuilder.MapBuilderLib;
using static RendaVan.STMapModel.MapBuilder.MapBuilderLib.ErrorCode;
using System.Threading.Tasks;
using ZenlaLix.AppCoreData;
using ZenlaLix.Enum;
using RendaVan.Event;

namespace RendaVan.STMapModel.Communication
{
    public class MapCommunication : IDisposable
    {
        /// <summary>
        /// Lazily built singleton; GetInstance swaps in a new Lazy once the current instance has
        /// been disposed.
        /// </summary>
        private static Lazy<MapCommunication> instance = new Lazy<MapCommunication>(() => { return new MapCommunication(); });

        private readonly DisposeBag disposeBag = new DisposeBag();

        /// <summary>
        /// Set only at the very end of Dispose(bool), which checks it first so a second Dispose
        /// does nothing; GetInstance checks it to decide whether to rebuild.
        /// </summary>
        private bool isDisposed = false;

        private MapDataBuilder pBuilder;
        private AppDataChannel pADC;
        private MdefNotify pMdefNotify;
        private ThingsController thingsController;

        /// <summary>
        /// Only the most recent RequestAllFloorMapData subscription is kept here, and Dispose
        /// releases that one.
        /// </summary>
        private IDisposable subsrcription;
        /// <summary>
        /// Stored by LoadMapResponse; the delete and save paths index it with requestLocationId, so
        /// they read whatever the last load returned.
        /// </summary>
        private FloorMap floorMapvalue;
        /// <summary>
        /// Cleared and rebuilt on every NotifyMapResponse.
        /// </summary>
        private List<LocationData> locationDataList = new List<LocationData>();

        /// <summary>
        /// Bind returns early when this is true; the constructor and Dispose set it to false.
        /// </summary>
        private bool bindStatus;

        /// <summary>
        /// Type of the last parsed request; each successful reply resets it to FM_REQ_NONE, and the
        /// device subscription in Bind reads it to detect a pending delete.
        /// </summary>
        private CommonDefine.MobileRequestType requestType;
        private string requestLocationId;
        /// <summary>
        /// The only mobile version the handlers accept; it is also written into every outgoing JSON
        /// reply.
        /// </summary>
        private const int VERSION_Y23 = 2;
        /// <summary>
        /// Overwritten by every parse through ref, so it always reflects the latest request, even
        /// one that later fails.
        /// </summary>
        private int versionFromMobile;
        private string mobileDeviceId;

        private const string ERROR_MSG_SUCCESS = "success";
        private const string ERROR_MSG_FAILURE = "failure";
        private const string ERROR_MSG_DUPLICATED = "duplicated";
        private const string ERROR_MSG_BUSY = "busy";
        private const string ERROR_MSG_CONTROL_ONLY = "control only";

        private IScheduler scheduler;

        /// <summary>
        /// Room whose devices have been moved out but which has not been removed yet; the device
        /// subscription in Bind reads it and clears it.
        /// </summary>
        private string removedRoomId = string.Empty;

        /// <summary>
        /// Geometry from the latest save request; CheckMoveDeviceForSave may revert entries before
        /// MoveDeviceForSaveCallBack writes them into floorMapvalue.
        /// </summary>
        private List<RoomGeometry> roomListFromMobile = new List<RoomGeometry>();
        private List<DeviceGeometry> deviceListFromMobile = new List<DeviceGeometry>();

        /// <summary>
        /// Reading instance.Value builds the first instance. If that instance is disposed, a new
        /// Lazy is installed, so this Value runs the constructor again and re-registers the channel
        /// callback and subscriptions.
        /// </summary>
        public static MapCommunication GetInstance()
        {
            if (instance.Value.isDisposed)
            {
                Logger.Info("MapCommunication is disposed. Create new MapCommunication..");
                instance = new Lazy<MapCommunication>(() => { return new MapCommunication(); });
            }
            return instance.Value;
        }

        /// <summary>
        /// Takes the shared controller instances and resets the request state. NewThreadScheduler
        /// makes Bind's subscriptions run off the caller's thread. Setup finishes in
        /// InitMapCommunication.
        /// </summary>
        internal MapCommunication()
        {
            pBuilder = MapDataBuilder.GetInstance();
            pADC = AppDataChannel.GetInstance();
            pMdefNotify = MdefNotify.GetInstance();
            thingsController = ThingsController.GetInstance();

            bindStatus = false;

            this.requestType = CommonDefine.MobileRequestType.FM_REQ_NONE;
            this.requestLocationId = "";
            this.mobileDeviceId = "";

            scheduler = NewThreadScheduler.Default;
            InitMapCommunication();
        }

        private void InitMapCommunication()
        {
            Logger.Start();

            // Routes every incoming mobile payload to DataReceiveCb.
            pADC.InitADC(new AppDataChannel.DataReceiveCb(DataReceiveCb));
            pMdefNotify.InitPushNotify();

            Bind();

            Logger.End();
        }

        /// <summary>
        /// Free resources
        /// </summary>
        public void Dispose()
        {
            Logger.Start();
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Starts a full floor-map fetch tagged FM_REQ_READY; the reply to the mobile is built from
        /// the FloorMap by NotifyMapResponse.
        /// </summary>
        public void HandleReadyNotify()
        {
            Logger.Start();

            var observer = new FloorMapObserver(CommonDefine.MobileRequestType.FM_REQ_READY);
            this.subsrcription = MapController.GetInstance().RequestAllFloorMapData(observer);

            Logger.End();
        }

        public void PushNotify()
        {
            Logger.Start();
            // notfiy push notification to mobile is ready to receive
            pMdefNotify.SetPushReady();
        }

        /// <summary>
        /// The parsed type is stored in requestType before dispatch, so later steps can read it.
        /// Types with no case get no reply. The create and rename handlers return tasks that are
        /// not awaited, so this callback returns once they reach their first await.
        /// </summary>
        private void DataReceiveCb(string data)
        {
            Logger.Start();

            this.requestType = pBuilder.ParseJsonForCommunicationType(data);
            Logger.Info("mobile request cmd is: " + this.requestType.ToString());
            switch (this.requestType)
            {
                case CommonDefine.MobileRequestType.FM_REQ_LOAD:
                    {
                        HandleLoadRequest(data);
                    }
                    break;
                case CommonDefine.MobileRequestType.FM_REQ_CREATE:
                    {
                        HandleCreateRequest(data);
                    }
                    break;
                case CommonDefine.MobileRequestType.FM_REQ_RENAME:
                    {
                        HandleRenameRequest(data);
                    }
                    break;
                case CommonDefine.MobileRequestType.FM_REQ_DELETE:
                    {
                        HandleDeleteRequest(data);
                    }
                    break;
                case CommonDefine.MobileRequestType.FM_REQ_EXIT:
                    {
                        HandleExitRequest(data);
                    }
                    break;
                case CommonDefine.MobileRequestType.FM_REQ_SAVE:
                    {
                        HandleSaveRequest(data);
                    }
                    break;
            }

            Logger.End();
        }

        private void HandleLoadRequest(string pData)
        {
            Logger.Start();

            string locationId = "";
            // Parse failure returns with no reply to the mobile.
            var err = pBuilder.ParseJsonForLoadMapReq(pData, ref this.versionFromMobile, ref mobileDeviceId, ref locationId);

            if (err != MAP_BUILDER_RET.MAP_BUILDER_RET_SUCCESS)
            {
                return;
            }
            // Stored before the version check so the failure reply for a load can still carry the
            // requested location id.
            this.requestLocationId = locationId;

            // For example, version 1 gets a "failure" reply; version 2 from a limited-access
            // location gets "control only", which ResponseFailure picks.
            if (this.versionFromMobile != VERSION_Y23 || GetErrorMsg().Equals(ERROR_MSG_CONTROL_ONLY))
            {
                ResponseFailure(CommonDefine.ResponseToMobileType.FM_RES_LOAD);
                return;
            }

            // The map is fetched asynchronously; the reply is built later by LoadMapResponse.
            var observer = new FloorMapObserver(CommonDefine.MobileRequestType.FM_REQ_LOAD);
            this.subsrcription = MapController.GetInstance().RequestAllFloorMapData(observer);

            Logger.End();
        }

        private async Task HandleCreateRequest(string pData)
        {
            Logger.Start();

            string locationId = "";
            string roomName = "";
            var err = pBuilder.ParseJsonForCreateRoomReq(pData, ref this.versionFromMobile, ref mobileDeviceId, ref locationId, ref roomName);

            if (err != MAP_BUILDER_RET.MAP_BUILDER_RET_SUCCESS)
            {
                return;
            }

            if (this.versionFromMobile != VERSION_Y23 || GetErrorMsg().Equals(ERROR_MSG_CONTROL_ONLY))
            {
                ResponseFailure(CommonDefine.ResponseToMobileType.FM_RES_CREATE);
                return;
            }

            // No reply is sent here; the room Added event seen in Bind produces the create reply.
            await thingsController.CreateRoomAsync(roomName, locationId);

            Logger.End();
        }

        private async Task HandleRenameRequest(string pData)
        {
            Logger.Start();

            string locationId = "";
            string roomName = "";
            string roomId = "";
            var err = pBuilder.ParseJsonForRenameRoomReq(pData, ref this.versionFromMobile, ref mobileDeviceId, ref locationId, ref roomName, ref roomId);

            if (err != MAP_BUILDER_RET.MAP_BUILDER_RET_SUCCESS)
            {
                return;
            }

            if (this.versionFromMobile != VERSION_Y23 || GetErrorMsg().Equals(ERROR_MSG_CONTROL_ONLY))
            {
                ResponseFailure(CommonDefine.ResponseToMobileType.FM_RES_RENAME);
                return;
            }

            // The reply comes from the room Updated event in Bind, not from this method.
            await thingsController.RenameRoomAsync(roomId, locationId, roomName);

            Logger.End();
        }

        private void HandleDeleteRequest(string pData)
        {
            Logger.Start();

            string locationId = "";
            string srcRoomId = "";
            string destRoomId = "";
            // The parser fills source room, then destination room, then location, in that order.
            var err = pBuilder.ParseJsonForDeleteRoomReq(pData, ref this.versionFromMobile, ref mobileDeviceId, ref srcRoomId, ref destRoomId, ref locationId);

            if (err != MAP_BUILDER_RET.MAP_BUILDER_RET_SUCCESS)
            {
                return;
            }

            if (this.versionFromMobile != VERSION_Y23 || GetErrorMsg().Equals(ERROR_MSG_CONTROL_ONLY))
            {
                ResponseFailure(CommonDefine.ResponseToMobileType.FM_RES_DELETE);
                return;
            }

            // Not awaited; the delete reply arrives later through the room Removed event.
            CheckMoveDeviceForDeleteRoom(srcRoomId, destRoomId, locationId);

            Logger.End();
        }

        private void HandleExitRequest(string pData)
        {
            Logger.Start();

            string locationId = "";
            var err = pBuilder.ParseJsonForExitMapReq(pData, ref this.versionFromMobile, ref mobileDeviceId, ref locationId);

            if (err != MAP_BUILDER_RET.MAP_BUILDER_RET_SUCCESS)
            {
                return;
            }

            // Exit skips the version and permission checks and only raises
            // MapCommunicationDoneHadler, with a null sender.
            MapCommunicationDoneHadler?.Invoke(null, new EventArgs());

            Logger.End();
        }

        private void HandleSaveRequest(string pData)
        {
            Logger.Start();

            var roomList = new List<RoomData>();
            var deviceList = new List<DeviceData>();
            string locationId = "";
            var err = pBuilder.ParseJsonForSaveMapReq(pData, ref this.versionFromMobile, ref mobileDeviceId, ref roomList, ref deviceList, ref locationId);

            if (err != MAP_BUILDER_RET.MAP_BUILDER_RET_SUCCESS)
            {
                return;
            }

            if (this.versionFromMobile != VERSION_Y23 || GetErrorMsg().Equals(ERROR_MSG_CONTROL_ONLY))
            {
                ResponseFailure(CommonDefine.ResponseToMobileType.FM_RES_SAVE);
                return;
            }

            // Converted to geometry so they can be compared with and written into floorMapvalue.
            roomListFromMobile = roomList.ConvertAll(MapDSConverter.ToRoomGeometry);
            deviceListFromMobile = deviceList.ConvertAll(MapDSConverter.ToDeviceGeometry);

            // Not awaited; MoveDeviceForSaveCallBack runs after every room move has been tried.
            CheckMoveDeviceForSave(MoveDeviceForSaveCallBack);

            Logger.End();
        }

        /// <summary>
        /// Lists every location with its name, putting a location that holds the logged-in screen
        /// device at the front. For example, locations A, B, C with the screen device in B are sent
        /// as B, A, C. If several locations match, the last one inserted ends up first.
        /// </summary>
        internal void NotifyMapResponse(FloorMap value)
        {
            Logger.Start();

            locationDataList.Clear();

            foreach (var location in value.Locations.Keys)
            {
                var locationData = new LocationData(location, value.Locations[location].LocationInfo.Name);

                if (value.Devices[location].Find(device => device.DeviceId.Equals(VconfTool.GetLoginedScreenDeviceId())) != null)
                {
                    locationDataList.Insert(0, locationData);
                }
                else
                {
                    locationDataList.Add(locationData);
                }
            }

            Tizen.Log.Info(Logger.LogTag, Logger.LogColor.Green + "Send Ready notify to Mobile" + Logger.LogColor.Reset);

            string jsonStringRes = "";
            // If JSON generation fails, nothing is sent and requestType is left as it was.
            var err = pBuilder.GenerateJsonForNotifyLocationListReq(VERSION_Y23, locationDataList, ref jsonStringRes);
            if (err != MAP_BUILDER_RET.MAP_BUILDER_RET_SUCCESS)
            {
                return;
            }

            this.pADC.SendData(jsonStringRes);
            this.requestType = CommonDefine.MobileRequestType.FM_REQ_NONE;

            Logger.End();
        }

        /// <summary>
        /// Saves the map for later delete and save work. If the requested location is missing, the
        /// reply type becomes "loadResponseWithoutMap" with empty room and device lists and an
        /// empty name.
        /// </summary>
        internal void LoadMapResponse(FloorMap value)
        {
            Logger.Start();

            Tizen.Log.Info(Logger.LogTag, Logger.LogColor.Green + "LoadMapResponse" + Logger.LogColor.Reset);

            string errorMsg = GetErrorMsg();
            string reqType = "loadResponseWithoutMap";
            this.floorMapvalue = value;
            if (value.Locations.ContainsKey(requestLocationId))
            {
                reqType = "LoadResponse";
            }
            string jsonStringRes = "";

            // TryGetValue leaves location null on a miss, which is why the name below falls back
            // to an empty string.
            var roomList = value.Locations.TryGetValue(this.requestLocationId, out var location) ? location.RoomInfo.ConvertAll(MapDSConverter.ToRoomData) : new List<RoomData>();
            var deviceList = value.Devices.TryGetValue(this.requestLocationId, out var devices) ? devices.ConvertAll(MapDSConverter.ToDeviceData) : new List<DeviceData>();

            var errRes = pBuilder.GenerateJsonForLoadMapRes(VERSION_Y23, this.mobileDeviceId, requestLocationId, location?.LocationInfo.Name ?? "", errorMsg, reqType, roomList, deviceList, ref jsonStringRes);
            if (errRes != MAP_BUILDER_RET.MAP_BUILDER_RET_SUCCESS)
            {
                return;
            }

            this.pADC.SendData(jsonStringRes);

            this.requestType = CommonDefine.MobileRequestType.FM_REQ_NONE;

            Logger.End();
        }

        /// <summary>
        /// Indexes the map directly by requestLocationId and sends the saved rooms and devices
        /// back. Only after a successful send does it refresh the builder with the same lists.
        /// </summary>
        internal void SaveMapResponse(FloorMap value)
        {
            Logger.Start();

            string errorMsg = GetErrorMsg();
            string reqType = "SaveResponse";
            string jsonStringRes = "";

            var roomList = value.Locations[requestLocationId].RoomInfo.ConvertAll(MapDSConverter.ToRoomData);
            var deviceList = value.Devices[requestLocationId].ConvertAll(MapDSConverter.ToDeviceData);

            var err = pBuilder.GenerateJsonForSaveMapRes(VERSION_Y23, this.mobileDeviceId, requestLocationId, value.Locations[requestLocationId].LocationInfo.Name, errorMsg, reqType, roomList, deviceList, ref jsonStringRes);
            if (err != MAP_BUILDER_RET.MAP_BUILDER_RET_SUCCESS)
            {
                return;
            }

            this.pADC.SendData(jsonStringRes);

            // The empty string is passed as the third argument to RefreshMap.
            this.pBuilder.RefreshMap(deviceList, roomList, "");
            this.requestType = CommonDefine.MobileRequestType.FM_REQ_NONE;

            Logger.End();
        }

        /// <summary>
        /// Called for every room add, update and remove event, whatever requestType holds. A type
        /// outside the three cases leaves err at NONE, so nothing is sent.
        /// </summary>
        private void EditRoomResponse(CommonDefine.ResponseToMobileType type, Room room)
        {
            Logger.Start();

            string errorMsg = GetErrorMsg();
            string reqType = "Room Edit Response";
            string jsonStringRes = "";

            MAP_BUILDER_RET err = MAP_BUILDER_RET.MAP_BUILDER_RET_NONE;
            switch (type)
            {
                case CommonDefine.ResponseToMobileType.FM_RES_CREATE:
                    err = pBuilder.GenerateJsonForCreateRoomRes(VERSION_Y23, this.mobileDeviceId, room.LocationId, errorMsg, reqType, room.RoomId, ref jsonStringRes);
                    break;
                case CommonDefine.ResponseToMobileType.FM_RES_RENAME:
                    err = pBuilder.GenerateJsonForRenameRoomRes(VERSION_Y23, this.mobileDeviceId, room.LocationId, errorMsg, reqType, room.RoomId, room.Name, ref jsonStringRes);
                    break;
                case CommonDefine.ResponseToMobileType.FM_RES_DELETE:
                    err = pBuilder.GenerateJsonForDeleteRoomRes(VERSION_Y23, this.mobileDeviceId, room.LocationId, errorMsg, reqType, room.RoomId, ref jsonStringRes);
                    break;
            }

            if (err != MAP_BUILDER_RET.MAP_BUILDER_RET_SUCCESS)
            {
                return;
            }

            this.pADC.SendData(jsonStringRes);
            this.requestType = CommonDefine.MobileRequestType.FM_REQ_NONE;

            Logger.End();
        }

        /// <summary>
        /// Only two results are possible. It checks the permission on the location currently
        /// selected in the view model, not on requestLocationId.
        /// </summary>
        private string GetErrorMsg()
        {
            if (STViewModel.SmartThingsViewModel.GetInstance(false).CurrentSelectedLocation.PermissionType == LocationPermissionType.LimitedAccessMember)
            {
                return ERROR_MSG_CONTROL_ONLY;
            }
            return ERROR_MSG_SUCCESS;
        }

        /// <summary>
        /// Sends one reply of the given type with empty ids, names and lists. Only the load and
        /// save replies carry requestLocationId.
        /// </summary>
        private void ResponseFailure(CommonDefine.ResponseToMobileType type)
        {
            Logger.Start();

            string errorMsg = "";
            if (GetErrorMsg().Equals(ERROR_MSG_CONTROL_ONLY))
            {
                errorMsg = ERROR_MSG_CONTROL_ONLY;
            }
            else
            {
                errorMsg = ERROR_MSG_FAILURE;
            }
            string jsonStringRes = "";

            MAP_BUILDER_RET err = MAP_BUILDER_RET.MAP_BUILDER_RET_NONE;

            List<RoomData> roomList = new List<RoomData>();
            List<DeviceData> deviceList = new List<DeviceData>();

            switch (type)
            {
                case CommonDefine.ResponseToMobileType.FM_RES_LOAD:
                    err = pBuilder.GenerateJsonForLoadMapRes(VERSION_Y23, this.mobileDeviceId, this.requestLocationId, "", errorMsg, "LoadResponse", roomList, deviceList, ref jsonStringRes);
                    break;
                case CommonDefine.ResponseToMobileType.FM_RES_CREATE:
                    err = pBuilder.GenerateJsonForCreateRoomRes(VERSION_Y23, this.mobileDeviceId, "", errorMsg, "Room Edit Response", "", ref jsonStringRes);
                    break;
                case CommonDefine.ResponseToMobileType.FM_RES_RENAME:
                    err = pBuilder.GenerateJsonForRenameRoomRes(VERSION_Y23, this.mobileDeviceId, "", errorMsg, "Room Edit Response", "", "", ref jsonStringRes);
                    break;
                case CommonDefine.ResponseToMobileType.FM_RES_DELETE:
                    err = pBuilder.GenerateJsonForDeleteRoomRes(VERSION_Y23, this.mobileDeviceId, "", errorMsg, "Room Edit Response", "", ref jsonStringRes);
                    break;
                case CommonDefine.ResponseToMobileType.FM_RES_SAVE:
                    err = pBuilder.GenerateJsonForSaveMapRes(VERSION_Y23, this.mobileDeviceId, this.requestLocationId, "", errorMsg, "SaveResponse", roomList, deviceList, ref jsonStringRes);
                    break;
            }

            if (err != MAP_BUILDER_RET.MAP_BUILDER_RET_SUCCESS)
            {
                return;
            }

            this.pADC.SendData(jsonStringRes);

            this.requestType = CommonDefine.MobileRequestType.FM_REQ_NONE;

            Logger.End();
        }

        /// <summary>
        /// Adds two subscriptions to disposeBag, both observed on the new-thread scheduler. Room
        /// changes are mapped to create, rename and delete replies. Device changes finish the
        /// second step of a room delete.
        /// </summary>
        private void Bind()
        {
            Logger.Start();

            if (this.bindStatus == true)
            {
                Logger.Info("Device Cache has been bound, return..");
                return;
            }

            ThingsController thingsMonitor = ThingsController.GetInstance();

            disposeBag.Add(
                       thingsMonitor.RoomRegistrationStateChanged?
                       .ObserveOn(scheduler)
                       .Subscribe(RoomChanged =>
                       {
                           Logger.Info($"Room Changed : {RoomChanged}", Logger.LogColor.Blue);

                           switch (RoomChanged.Args.ChangeState)
                           {
                               case STElementChangeState.Added:
                                   {
                                       EditRoomResponse(CommonDefine.ResponseToMobileType.FM_RES_CREATE, RoomChanged.Args.Room);
                                   }
                                   break;
                               case STElementChangeState.Updated:
                                   {
                                       EditRoomResponse(CommonDefine.ResponseToMobileType.FM_RES_RENAME, RoomChanged.Args.Room);
                                   }
                                   break;
                               case STElementChangeState.Removed:
                                   {
                                       EditRoomResponse(CommonDefine.ResponseToMobileType.FM_RES_DELETE, RoomChanged.Args.Room);
                                   }
                                   break;
                           }
                       }
                       )
           );

            disposeBag.Add(
                       thingsMonitor.DeviceRegistrationStateChanged?
                       .ObserveOn(scheduler)
                       .Subscribe(async DeviceRegistrationChanged =>
                       {
                           Logger.Info($"Device Registration Changed : {DeviceRegistrationChanged}", Logger.LogColor.Blue);
                           try
                           {
                               string deviceId = DeviceRegistrationChanged.Args.Device.LocationId;

                               // Only an Updated device event that arrives while a delete request
                               // is current triggers the room removal.
                               if (DeviceRegistrationChanged.Args.ChangeState == STElementChangeState.Updated &&
                                  this.requestType.Equals(CommonDefine.MobileRequestType.FM_REQ_DELETE))
                               {
                                   if (!removedRoomId.IsNullOrEmpty())
                                   {
                                       // removedRoomId is cleared before the await, so another
                                       // device event arriving during the removal does not remove
                                       // the same room again.
                                       string tmpRoomId = removedRoomId;
                                       removedRoomId = string.Empty;
                                       Logger.Info("Go to delete room : " + tmpRoomId);
                                       await thingsController.RemoveRoomAsync(requestLocationId, tmpRoomId);
                                   }
                               }
                           }
                           catch (Exception e)
                           {
                               Logger.Error("Exception message : " + e.Message + " " + e.StackTrace);
                           }
                       }
                       )
           );
        }


        /// <summary>
        /// Devices are looked up in floorMapvalue under requestLocationId, but moved with the
        /// locationId argument. Example: room R1 holding d1 and d2 is deleted with target R2. Both
        /// devices are moved to R2 and R1 is remembered, and a later device Updated event removes
        /// R1. An empty room is removed right away. If the move fails, the room stays and no reply
        /// is sent.
        /// </summary>
        private async Task CheckMoveDeviceForDeleteRoom(string oldRoomId, string newRoomId, string locationId)
        {
            Logger.Start();

            var findList = floorMapvalue.Devices[requestLocationId].FindAll(device => device.RoomId.Equals(oldRoomId));
            var deviceIds = new List<string>();
            foreach (var findDevice in findList.Where(item => item != null))
            {
                Logger.Info("Moved device id : " + findDevice.DeviceId);
                deviceIds.Add(findDevice.DeviceId);
            }

            if (deviceIds.Count > 0)
            {
                if (!await ThingsController.GetInstance().MoveDevicesAsync(deviceIds, locationId, newRoomId))
                {
                    Logger.Info("Move device to other new room fail");
                    return;
                }
                // Removal is deferred to the device-registration subscription in Bind.
                removedRoomId = oldRoomId;
            }
            else /* if has no devices in room, just remove room. otherwise, it must move devices to other new room. Then, remove the origin room */
            {
                await thingsController.RemoveRoomAsync(requestLocationId, oldRoomId);
            }

            Logger.End();
        }


        /// <summary>
        /// Overwrites the requested location's rooms and devices in the cached map with the mobile
        /// lists, possibly reverted. It then pushes a one-location FloorMap through
        /// UpdateAllFloorMapData and fetches the full map again, tagged FM_REQ_SAVE, so
        /// SaveMapResponse can reply.
        /// </summary>
        private void MoveDeviceForSaveCallBack()
        {
            Logger.Start();

            floorMapvalue.Locations[requestLocationId].RoomInfo = roomListFromMobile;
            floorMapvalue.Devices[requestLocationId] = deviceListFromMobile;

            var locationData = new Dictionary<string, LocationGeometry>();
            var deviceData = new Dictionary<string, List<DeviceGeometry>>();
            locationData.Add(requestLocationId, floorMapvalue.Locations[requestLocationId]);
            deviceData.Add(requestLocationId, floorMapvalue.Devices[requestLocationId]);

            var tmpFloorMap = new FloorMap();
            tmpFloorMap.Locations = locationData;
            tmpFloorMap.Devices = deviceData;

            MapController.GetInstance().UpdateAllFloorMapData(tmpFloorMap);

            var observer = new FloorMapObserver(CommonDefine.MobileRequestType.FM_REQ_SAVE);
            this.subsrcription = MapController.GetInstance().RequestAllFloorMapData(observer);

            Logger.End();
        }

        /// <summary>
        /// Picks devices present in both lists whose room changed, groups them by new room, and
        /// moves each group with one call. Example: d1 and d2 moving R1 to R2 and d3 moving R3 to
        /// R1 give {R2: [d1, d2], R1: [d3]}, which is two calls. Devices only in the mobile list
        /// are not moved.
        /// </summary>
        private async Task CheckMoveDeviceForSave(Action callback)
        {
            Logger.Start();

            // Where is deferred, so this comparison runs while the loop below iterates.
            var findList = deviceListFromMobile.Where(deviceNew => floorMapvalue.Devices[requestLocationId].Any(deviceOld => deviceOld.DeviceId.Equals(deviceNew.DeviceId) && !deviceOld.RoomId.Equals(deviceNew.RoomId)));
            var deviceMapList = new Dictionary<string, List<string>>();

            foreach (var findDevice in findList.Where(item => item != null))
            {
                Logger.Info("Device Id: " + findDevice.DeviceId + ", New RoomId: " + findDevice.RoomId);

                if (!deviceMapList.ContainsKey(findDevice.RoomId))
                {
                    deviceMapList.Add(findDevice.RoomId, new List<string>());
                }
                deviceMapList[findDevice.RoomId].Add(findDevice.DeviceId);
            }

            foreach(var item in deviceMapList)
            {
                var roomId = item.Key;
                var deviceIds = item.Value;

                Logger.Info("New RoomId: " + roomId);
                if (!await ThingsController.GetInstance().MoveDevicesAsync(deviceIds, requestLocationId, roomId))
                {
                    foreach (var deviceId in deviceIds)
                    {
                        var deviceNew = deviceListFromMobile.Find(deviceNew => deviceNew.DeviceId.Equals(deviceId));
                        var deviceOld = floorMapvalue.Devices[requestLocationId].Find(deviceOld => deviceOld.DeviceId.Equals(deviceId));

                        // Changes the object inside deviceListFromMobile, so the callback saves
                        // the device in its old room and position, matching where it still is.
                        deviceNew.RoomId = deviceOld.RoomId;
                        deviceNew.Position = deviceOld.Position;
                        Logger.Info("Move device fail, revert to old room: " + deviceOld.RoomId);
                    }
                }
            }

            // Runs even when some moves failed; those devices have already been reverted.
            callback();
            Logger.End();
        }

        /// <summary>
        /// Releases the last map subscription, removes every Done handler, and disposes the
        /// channel, push notifier, things controller and Bind subscriptions. isDisposed is set
        /// last, so GetInstance will build a fresh instance afterwards.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (this.isDisposed == true)
            {
                return;
            }

            if (subsrcription != null)
            {
                this.subsrcription.Dispose();
            }

            // Each handler is removed one by one; with no handlers the empty array skips the loop.
            foreach (EventHandler<EventArgs> del in MapCommunicationDoneHadler?.GetInvocationList() ?? Array.Empty<Delegate>())
            {
                MapCommunicationDoneHadler -= del;
            }

            this.pADC.Dispose();
            this.pMdefNotify.Dispose();
            thingsController.Dispose();
            this.bindStatus = false;
            this.locationDataList.Clear();
            disposeBag.Dispose();

            this.isDisposed = true;
        }

        /// <summary>
        /// Raised only by HandleExitRequest.
        /// </summary>
        public event EventHandler<EventArgs> MapCommunicationDoneHadler;
    }
}
