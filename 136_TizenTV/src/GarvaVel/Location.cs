/*
 * Represents one location and turns each operation on it into a request. Most async methods build
 * a parameter object carrying this location's Id, await Requester.RequestAsync, read typed values
 * out of the returned PropertyList by ref, and wrap them in a result object. The synchronous
 * getters read favorites, modes, routines, rooms and lives from Fsm.Instance, keyed by this Id for
 * lists or by the item's own id for single lookups. CreateFavoriteAsync checks that Fsm data
 * before sending anything, and GetLifesAsync sends a lives request first only while IsLifeCached
 * is false. Every ApiResult here carries FailedReason.NoReason except the two local rejections in
 * CreateFavoriteAsync.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// Identity, owner and permission data are plain settable properties; Id is the key sent with
    /// the location-scoped requests and passed to the Fsm list lookups below.
    /// </summary>
    class Location : ILocation
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public bool IsOwner { get; set; }
        public string OwnerName { get; set; }
        public IPermission Permission { get; set; }
        /// <summary>
        /// Read by GetLifesAsync: while false, a lives request is awaited before Fsm is read.
        /// </summary>
        public bool IsLifeCached { get; set; }

        /// <summary>
        /// Dispatches on args.Type, and only OnboardingType.IrDevice is handled, via
        /// CreateIrDevice. Any other type throws NotSupportedException; because the method is
        /// async, the caller sees it when awaiting the returned task.
        /// </summary>
        public async Task<OnboardingResult> CreateDeviceAsync(OnboardingParam args)
        {
            OnboardingType type = args.Type;
            OnboardingResult result;

            switch (type)
            {
                case OnboardingType.IrDevice:
                    result = await CreateIrDevice(args);
                    break;
                default:
                    throw new NotSupportedException("Not Supported Onboarding Type");
            }
            return result;
        }

        /// <summary>
        /// Validates favoriteJson before any request: it must parse as a JSON object, contain the
        /// member-id key, and not share that member id with a favorite Fsm already holds for this
        /// location.
        /// </summary>
        public async Task<ApiResult> CreateFavoriteAsync(string favoriteJson)
        {
            Logger.Info("CreateFavorite() called, " + favoriteJson);

            try
            {
                JObject jsonObj = JObject.Parse(favoriteJson);
                // If the key is absent the indexer yields null and ToString throws; that, like a
                // JSON parse error, lands in the catch below and becomes InvalidParameter.
                string memberId = jsonObj[FavoriteKey.MemberIdForCreate].ToString();
                // The duplicate check uses Fsm's data only, e.g. a held favorite with MemberId
                // "m1" makes new JSON whose member id is "m1" return AlreadyExist without a
                // request.
                if (Fsm.Instance.GetItems<IFavorite>(Id).Any(item => item.MemberId == memberId))
                {
                    Logger.Info("memberId:" + memberId + " already exsit");
                    return new ApiResult(false, FailedReason.AlreadyExist);
                }
            }
            catch (Exception e)
            {
                // Only parsing and the duplicate check are guarded; exceptions from the request
                // further down reach the caller.
                Logger.Info("error! " + e.Message);
                return new ApiResult(false, FailedReason.InvalidParameter);
            }

            // The original JSON string is sent unchanged as FavoriteInfo; the parsed object served
            // only for validation.
            CreateFavoriteParam param = new CreateFavoriteParam();
            param.LocationId = Id;
            param.FavoriteInfo = favoriteJson;
            PropertyList resultPropertyList = await Requester.RequestAsync(param);
            bool result = false;
            // The local must be assigned before it can be passed by ref; the outcome is returned
            // with NoReason even when it is false.
            resultPropertyList.ReadProperty(PropertyKey.CreateFavoriteResult, ref result);

            return new ApiResult(result, FailedReason.NoReason);
        }

        /// <summary>
        /// Sends modeJson as this location's scene JSON and returns the success flag together with
        /// the scene JSON read back from the response; the scene id in the response is only logged.
        /// </summary>
        public async Task<CreateModeResult> CreateModeAsync(string modeJson, ModeType type = ModeType.Scene)
        {
            Logger.Info("CreateModeAsync() called");
            CreateModeParam param = new CreateModeParam();
            param.LocationId = Id;
            param.SceneJson = modeJson;
            PropertyList resultPropertyList = await Requester.RequestAsync(param);
            bool isSuccess = false;
            string sceneId = string.Empty;
            string sceneResultJson = string.Empty;

            resultPropertyList.ReadProperty(PropertyKey.Result, ref isSuccess);
            resultPropertyList.ReadProperty(PropertyKey.SceneId, ref sceneId);
            resultPropertyList.ReadProperty(PropertyKey.SceneJson, ref sceneResultJson);

            Logger.Info(string.Format("CreateModeAsync done, isSuccess:{0}, sceneId{1}, sceneResultJson:{2}",
                isSuccess, sceneId, sceneResultJson));
            return new CreateModeResult(isSuccess, sceneResultJson);
        }

        /// <summary>
        /// Requests a room named roomName in this location; the name is not checked locally, so
        /// empty or repeated names are sent as given.
        /// </summary>
        public async Task<ApiResult> CreateRoomAsync(string roomName)
        {
            Logger.Info("CreateRoomAsync() called, roomName : " + roomName);
            CreateRoomParam param = new CreateRoomParam();
            param.LocationId = Id;
            param.RoomName = roomName;

            PropertyList resultPropertyList = await Requester.RequestAsync(param);
            bool result = false;
            resultPropertyList.ReadProperty(PropertyKey.CreateRoomResult, ref result);
            return new ApiResult(result, FailedReason.NoReason);
        }

        /// <summary>
        /// Unlike the other delete methods, the request carries only the device id, not this
        /// location's Id, and the outcome is read from the generic Result key.
        /// </summary>
        public async Task<ApiResult> DeleteDeviceAsync(string deviceId)
        {
            Logger.Info("DeleteDeviceAsync() called, deviceId : " + deviceId);
            DeleteDeviceParam param = new DeleteDeviceParam();
            param.DeviceId = deviceId;

            PropertyList resultPropertyList = await Requester.RequestAsync(param);
            bool result = false;
            resultPropertyList.ReadProperty(PropertyKey.Result, ref result);
            return new ApiResult(result, FailedReason.NoReason);
        }

        /// <summary>
        /// The outcome comes from DeleteFavoriteResult, a key specific to this operation, rather
        /// than from the generic Result key.
        /// </summary>
        public async Task<ApiResult> DeleteFavoriteAsync(string favoriteId)
        {
            Logger.Info("DeleteFavoriteAsync() called, favoriteId" + favoriteId);
            DeleteFavoriteParam param = new DeleteFavoriteParam();
            param.LocationId = Id;
            param.FavoriteId = favoriteId;

            PropertyList resultPropertyList = await Requester.RequestAsync(param);
            bool result = false;
            resultPropertyList.ReadProperty(PropertyKey.DeleteFavoriteResult, ref result);
            return new ApiResult(result, FailedReason.NoReason);
        }

        /// <summary>
        /// Sends modeId as the scene id; the scene id echoed in the response is only logged, and
        /// the success flag alone is returned.
        /// </summary>
        public async Task<ApiResult> DeleteModeAsync(string modeId, ModeType type = ModeType.Scene)
        {
            Logger.Info("DeleteModeAsync() called, modeId :" + modeId);

            DeleteModeParam param = new DeleteModeParam();
            param.LocationId = Id;
            param.SceneId = modeId;
            PropertyList resultPropertyList = await Requester.RequestAsync(param);
            bool result = false;
            string sceneId = string.Empty;

            resultPropertyList.ReadProperty(PropertyKey.Result, ref result);
            resultPropertyList.ReadProperty(PropertyKey.SceneId, ref sceneId);
            Logger.Info(string.Format("DeleteModeAsync() done, isSuccess:{0}, sceneId{1}",
                result, sceneId));

            return new ApiResult(result, FailedReason.NoReason);
        }

        /// <summary>
        /// Sends this location's Id with roomId and returns the DeleteRoomResult flag.
        /// </summary>
        public async Task<ApiResult> DeleteRoomAsync(string roomId)
        {
            Logger.Info("DeleteRoomAsync() called, roomId : " + roomId);
            DeleteRoomParam param = new DeleteRoomParam();
            param.LocationId = Id;
            param.RoomId = roomId;

            PropertyList resultPropertyList = await Requester.RequestAsync(param);
            bool result = false;
            resultPropertyList.ReadProperty(PropertyKey.DeleteRoomResult, ref result);
            return new ApiResult(result, FailedReason.NoReason);
        }

        /// <summary>
        /// Copies the five values of the status response into a FavoriteMigrationStatusResult;
        /// Result is the request's success flag, and LocationId comes from the response, not from
        /// this object's Id.
        /// </summary>
        public async Task<FavoriteMigrationStatusResult> GetFavoriteMigrationStatusAsync()
        {
            Logger.Info("GetFavoriteMigrationStatusAsync() called, locationId : " + Id);
            GetFavoriteMigrationStatusParam param = new GetFavoriteMigrationStatusParam(Id);
            PropertyList resultPropertyList = await Requester.RequestAsync(param);
            bool getFavoriteMigrationStatusResult = false;
            string locationId = "";
            bool isMigrated = false;
            string lastUpdatedDate = "";
            string deviceModel = "";

            resultPropertyList.ReadProperty(FavoriteMigrationStatusKey.GetFavoriteMigrationStatusResult, ref getFavoriteMigrationStatusResult);
            resultPropertyList.ReadProperty(FavoriteMigrationStatusKey.LocationId, ref locationId);
            resultPropertyList.ReadProperty(FavoriteMigrationStatusKey.IsMigrated, ref isMigrated);
            resultPropertyList.ReadProperty(FavoriteMigrationStatusKey.LastUpdatedDate, ref lastUpdatedDate);
            resultPropertyList.ReadProperty(FavoriteMigrationStatusKey.DeviceModel, ref deviceModel);

            FavoriteMigrationStatusResult result = new FavoriteMigrationStatusResult();
            result.Result = getFavoriteMigrationStatusResult;
            result.LocationId = locationId;
            result.IsMigrated = isMigrated;
            result.LastUpdatedDate = lastUpdatedDate;
            result.DeviceModel = deviceModel;

            return result;
        }

        /// <summary>
        /// Async form of GetFavorites: runs the same Fsm read on a thread-pool task and sends no
        /// request.
        /// </summary>
        public async Task<List<IFavorite>> GetFavoritesAsync()
        {
            return await GetFavoritesAsyncInternal();
        }

        /// <summary>
        /// This and the getters below read Fsm.Instance: list getters pass this location's Id,
        /// while single-item getters pass only the item's own id.
        /// </summary>
        public List<IFavorite> GetFavorites()
        {
            return Fsm.Instance.GetItems<IFavorite>(Id);
        }

        public IFavorite GetFavorite(string favoriteId)
        {
            return Fsm.Instance.GetItem<IFavorite>(favoriteId);
        }

        public List<IMode> GetModes()
        {
            return Fsm.Instance.GetItems<IMode>(Id);
        }

        public IMode GetMode(string modeId)
        {
            return Fsm.Instance.GetItem<IMode>(modeId);
        }

        public List<IRoutine> GetRoutines()
        {
            return Fsm.Instance.GetItems<IRoutine>(Id);
        }

        public IRoutine GetRoutine(string routineId)
        {
            return Fsm.Instance.GetItem<IRoutine>(routineId);
        }

        public List<IRoom> GetRooms()
        {
            return Fsm.Instance.GetItems<IRoom>(Id);
        }

        public IRoom GetRoom(string roomId)
        {
            return Fsm.Instance.GetItem<IRoom>(roomId);
        }

        /// <summary>
        /// Logs each id, then sends the whole list with its count in DevicesSize; a null
        /// deviceIdList throws ArgumentNullException from Count() while the first log message is
        /// built, before any request.
        /// </summary>
        public async Task<ApiResult> MoveDevicesAsync(List<string> deviceIdList, string newLocationId, string newRoomId)
        {
            Logger.Info(string.Format("MoveDevicesAsync() called, deviceIdCount : {0}, newLocationId : {1}, newRoomId : {2}",
                deviceIdList.Count(), newLocationId, newRoomId));
            foreach (string deviceId in deviceIdList)
            {
                Logger.Info("move device id: " + deviceId);
            }

            MoveDevicesParam param = new MoveDevicesParam();
            param.DeviceIdList = deviceIdList;
            param.LocationId = Id;
            param.RoomId = newRoomId;
            param.DevicesSize = deviceIdList.Count();

            PropertyList result = await Requester.RequestAsync(param);
            bool isSuccess = false;
            result.ReadProperty(PropertyKey.MoveDevicesResult, ref isSuccess);
            return new ApiResult(isSuccess, FailedReason.NoReason);
        }

        /// <summary>
        /// favoritesJson is passed through unparsed as FavoriteInfoArray, whereas
        /// CreateFavoriteAsync validates its input first.
        /// </summary>
        public async Task<ApiResult> ReplaceFavoritesAsync(string favoritesJson)
        {
            Logger.Info("ReplaceFavoritesAsync() called");
            ReplaceFavoriteParam param = new ReplaceFavoriteParam();
            param.LocationId = Id;
            param.FavoriteInfoArray = favoritesJson;

            PropertyList resultPropertyList = await Requester.RequestAsync(param);
            bool result = false;
            resultPropertyList.ReadProperty(PropertyKey.ReplaceFavoriteResult, ref result);

            return new ApiResult(result, FailedReason.NoReason);
        }

        /// <summary>
        /// Reads four values from the response but returns only the success flag; the location id,
        /// echoed status info and status result go to the log.
        /// </summary>
        public async Task<ApiResult> SetFavoriteMigrationStatusAsync(string migrationStatusJson)
        {
            Logger.Info("SetFavoriteMigrationStatusAsync() called, locationId : " + Id + ", migraionStatusJson: " + migrationStatusJson);
            SetFavoriteMigrationStatusParam param = new SetFavoriteMigrationStatusParam(Id);
            param.FavoriteMigrationStatusInfo = migrationStatusJson;

            PropertyList resultPropertyList = await Requester.RequestAsync(param);
            bool isSuccess = false;
            resultPropertyList.ReadProperty(UpdateFavoriteMigrationStatusKey.UpdateFavoriteMigrationStatusResult, ref isSuccess);
            string locationId = string.Empty;
            resultPropertyList.ReadProperty(UpdateFavoriteMigrationStatusKey.LocationId, ref locationId);
            string migrationStatusInfo = string.Empty;
            resultPropertyList.ReadProperty(UpdateFavoriteMigrationStatusKey.FavoriteMigrationStatusInfo, ref migrationStatusInfo);
            string statusResult = string.Empty;
            resultPropertyList.ReadProperty(UpdateFavoriteMigrationStatusKey.StatusResult, ref statusResult);

            Logger.Info(string.Format("SetFavoriteMigrationStatusAsync() isSuccess: {0}, locationId: {1}, migrationStatusInfo: {2}, statusResult: {3}",
                isSuccess, locationId, migrationStatusInfo, statusResult));

            return new ApiResult(isSuccess, FailedReason.NoReason);
        }

        /// <summary>
        /// Runs on a thread-pool task: when IsLifeCached is false it first awaits a lives request
        /// for this location, then in either case returns what Fsm holds for this Id.
        /// </summary>
        public async Task<List<ILife>> GetLifesAsync()
        {
            return await Task.Run(async() =>
            {
                Logger.Info(string.Format("Life's IsCached: {0}", IsLifeCached));

                if (!IsLifeCached)
                {
                    Logger.Info("Lifes have not cached yet. Trying to request !");
                    await RequestLifesAsync();
                }
                return Fsm.Instance.GetItems<ILife>(Id);
            });
        }

        public ILife GetLife(string installedAppId)
        {
            return Fsm.Instance.GetItem<ILife>(installedAppId);
        }

        private async Task<List<IFavorite>> GetFavoritesAsyncInternal()
        {
            return await Task.Run(async () =>
            {
                return Fsm.Instance.GetItems<IFavorite>(Id);
            });
        }

        /// <summary>
        /// Sends a favorite-list request for this location; the response property list is not read.
        /// </summary>
        private async Task RequestFavoriteListAsync()
        {
            Logger.Info("RequestFavoriteListAsync()");
            GetFavoriteListParam param = new GetFavoriteListParam(Id);
            PropertyList resultPropertyList = await Requester.RequestAsync(param);
            Logger.Info("RequestFavoriteListAsync() done");
        }

        /// <summary>
        /// Sends the lives request awaited by GetLifesAsync; its response list is not read, so
        /// GetLifesAsync takes its data from Fsm afterwards.
        /// </summary>
        private async Task RequestLifesAsync()
        {
            Logger.Info("RequestLifesAsync() start");
            GetLifesParam param = new GetLifesParam(Id);
            PropertyList resultPropertyList = await Requester.RequestAsync(param);
            Logger.Info("RequestLifesAsync() done");
        }

        /// <summary>
        /// Builds the request from the onboarding info plus this location's Id and returns an
        /// IrOnboardingResult with the success flag, the codeset and the new device id from the
        /// response.
        /// </summary>
        private async Task<OnboardingResult> CreateIrDevice(OnboardingParam onboardingInfo)
        {
            Logger.Info("CreateIrDevice() called");
            CreateIrDeviceParam param = new CreateIrDeviceParam(onboardingInfo, Id);

            PropertyList resultPropertyList = await Requester.RequestAsync(param);
            bool isSuccess = false;
            string codeset = string.Empty;
            string deviceId = string.Empty;

            resultPropertyList.ReadProperty(PropertyKey.Result, ref isSuccess);
            resultPropertyList.ReadProperty(PropertyKey.DeviceId, ref deviceId);
            // The codeset uses the IrPropertyKey set, while the other two values use the shared
            // PropertyKey set.
            resultPropertyList.ReadProperty(IrPropertyKey.Codeset, ref codeset);

            Logger.Info(string.Format("isSuccess:{0}, codeset:{1}, deviceId:{2}", isSuccess, codeset, deviceId));

            return new IrOnboardingResult(OnboardingType.IrDevice, isSuccess, codeset, deviceId);
        }

        /// <summary>
        /// Doubled braces in the format string yield literal braces, e.g. {Id:..., Name:..., ...};
        /// Permission is rendered through its own ToString.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{{Id:{0}, Name:{1}, IsOwner:{2}, OwnerName:{3}, IsLifeCached:{4}, Permission:{5}}}",
                Id, Name, IsOwner, OwnerName, IsLifeCached, Permission);
        }

        /// <summary>
        /// Compares Id, Name, OwnerName and Permission, ignoring IsOwner and IsLifeCached.
        /// Permission is compared with == on an interface type, which is reference equality, so two
        /// separately built but identical permissions differ.
        /// </summary>
        public override bool Equals(object obj)
        {
            Location input = obj as Location;

            return Id == input?.Id
                && Name == input?.Name
                && OwnerName == input?.OwnerName
                && Permission == input?.Permission;
        }
    }
}
