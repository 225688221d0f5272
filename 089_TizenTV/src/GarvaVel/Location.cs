/*
 * Represents one location and the operations on it. Read methods get favorites, modes, routines,
 * rooms and lifes from the shared Fsm.Instance store, either by this location's Id or by the
 * item's own id. Write methods build a parameter object, await Requester.RequestAsync, and turn
 * one boolean from the returned PropertyList into an ApiResult or a richer result type. Favorite
 * creation and deletion also keep per-instance concurrent sets of ids whose request is still
 * awaiting its response, so a repeat of the same request is refused instead of sent. Lifes are
 * requested on demand only while IsLifeCached is false.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// Properties are plain settable values; the object keeps no copy of its favorites, modes,
    /// rooms or lifes, only the two in-flight id sets below.
    /// </summary>
    class Location : ILocation
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public bool IsOwner { get; set; }

        public string OwnerName { get; set; }

        public IPermission Permission { get; set; }

        /// <summary>
        /// Read by GetLifesAsync: while it is false, every call sends a lifes request before
        /// reading the store.
        /// </summary>
        public bool IsLifeCached { get; set; }

        /// <summary>
        /// Member ids of favorite creations whose request has not returned yet; key and value are
        /// the same id, so the dictionary serves as a concurrent set.
        /// </summary>
        private ConcurrentDictionary<string, string> favoriteCreateMemberIds = new ConcurrentDictionary<string, string>();
        /// <summary>
        /// Favorite ids with a delete request still outstanding, used the same way by
        /// DeleteFavoriteAsync.
        /// </summary>
        private ConcurrentDictionary<string, string> favoriteRemoveIds = new ConcurrentDictionary<string, string>();
        private readonly object lockObject = new object();

        /// <summary>
        /// Only IR onboarding is handled; any other type throws NotSupportedException before any
        /// request is sent.
        /// </summary>
        public async Task<OnboardingResult> CreateDeviceAsync(OnboardingParam args)
        {
            if (args.Type != OnboardingType.IrDevice)
            {
                throw new NotSupportedException("Not Supported Onboarding Type");
            }

            return await CreateIrDevice(args);
        }

        /// <summary>
        /// Checks run in a fixed order before anything is sent: invalid input gives
        /// InvalidParameter, a favorite already in the store gives AlreadyExist, and a create for
        /// the same member id still in flight gives AlreadyRequested.
        /// </summary>
        public async Task<ApiResult> CreateFavoriteAsync(string favoriteJson)
        {
            Logger.Info("CreateFavorite() called, " + favoriteJson);

            string memberId = string.Empty;

            try
            {
                // Malformed JSON, or JSON without the member id key (the indexer returns null and
                // ToString then throws), ends in the catch below and is reported as
                // InvalidParameter.
                var obj = JObject.Parse(favoriteJson);
                memberId = obj[FavoriteKey.MemberIdForCreate].ToString();

                // Looks only at favorites already stored under this location, so a match means the
                // favorite exists, not that it is pending.
                if(Fsm.Instance.GetItems<IFavorite>(Id).Any(item => item.MemberId == memberId))
                {
                    Logger.Info("memberId:" + memberId + " already exsit" );
                    return new ApiResult(false, FailedReason.AlreadyExist);
                }
            }
            catch(Exception e)
            {
                Logger.Info("error! " + e.Message);
                return new ApiResult(false, FailedReason.InvalidParameter);
            }

            this.PrintFavorite("before contains");
            // Second guard: a create with the same member id is already awaiting its response on
            // this instance.
            if (favoriteCreateMemberIds.ContainsKey(memberId))
            {
                Logger.Info("memberId:" + memberId + " already requested." );
                return new ApiResult(false, FailedReason.AlreadyRequested);
            }

            this.PrintFavorite("before add");
            // addRet is only logged; the request is sent whichever way TryAdd turns out.
            bool addRet = favoriteCreateMemberIds.TryAdd(memberId, memberId);
            this.PrintFavorite("after add");

            Logger.Info($"memberId:{memberId} request added!, addRet:{addRet}");

            // If this request throws, the member id is removed before the exception propagates.
            PropertyList propData;
            try
            {
                propData = await Requester.RequestAsync(new CreateFavoriteParam { LocationId = Id, FavoriteInfo = favoriteJson });
            }
            catch
            {
                favoriteCreateMemberIds.TryRemove(memberId, out string failedMemberId);
                throw;
            }

            this.PrintFavorite("before remove");
            // The out parameter receives the stored value, which equals memberId, so the log line
            // below shows the same id.
            bool removeRet = favoriteCreateMemberIds.TryRemove(memberId, out memberId);
            this.PrintFavorite("after remove");

            Logger.Info($"memberId:{memberId} request removed!, removeRet:{removeRet}");


            var isSuccess = false;
            // A failure here always carries NoReason; only the checks made before the request
            // produce a specific FailedReason.
            propData.ReadProperty(PropertyKey.CreateFavoriteResult, ref isSuccess);
            return new ApiResult(isSuccess, FailedReason.NoReason);
        }

        /// <summary>
        /// Logs the size and every entry of the pending-create set, tagged with the step name,
        /// around each add and remove in CreateFavoriteAsync.
        /// </summary>
        private void PrintFavorite(string name)
        {
            Logger.Info($"name:{name}, count:{favoriteCreateMemberIds.Count}");
            foreach(var tmp in favoriteCreateMemberIds)
            {
                Logger.Info("favorite key : " + tmp.Key + ", value : " + tmp.Value);
            }
        }

        /// <summary>
        /// Sends the scene JSON under this location's Id and returns the success flag with the
        /// scene JSON from the response; the scene id is read only for the log.
        /// </summary>
        public async Task<CreateModeResult> CreateModeAsync(string modeJson, ModeType type = ModeType.Scene)
        {
            Logger.Info("CreateModeAsync() called");
            var resultData = await Requester.RequestAsync(new CreateModeParam { LocationId = this.Id, SceneJson = modeJson });

            var isSuccess = false;
            var sceneId = string.Empty;
            var sceneResultJson = string.Empty;
            resultData.ReadProperty(PropertyKey.Result, ref isSuccess);
            resultData.ReadProperty(PropertyKey.SceneId, ref sceneId);
            resultData.ReadProperty(PropertyKey.SceneJson, ref sceneResultJson);
            Logger.Info($"CreateModeAsync done, isSuccess:{isSuccess}, sceneId{sceneId}, sceneResultJson:{sceneResultJson}");

            return new CreateModeResult(isSuccess, sceneResultJson);
        }

        public async Task<ApiResult> CreateRoomAsync(string roomName)
        {
            Logger.Info("CreateRoomAsync() called, roomName : " + roomName);
            var resultData = await Requester.RequestAsync(new CreateRoomParam { LocationId = this.Id, RoomName = roomName });
            var isSuccess = false;
            resultData.ReadProperty(PropertyKey.CreateRoomResult, ref isSuccess);

            return new ApiResult(isSuccess, FailedReason.NoReason);
        }

        /// <summary>
        /// Only the device id is sent; this location's Id is not part of the request.
        /// </summary>
        public async Task<ApiResult> DeleteDeviceAsync(string deviceId)
        {
            Logger.Info("DeleteDeviceAsync() called, deviceId : " + deviceId);
            PropertyList resultData = await Requester.RequestAsync(new DeleteDeviceParam { DeviceId = deviceId });
            var isSuccess = false;
            resultData.ReadProperty(PropertyKey.Result, ref isSuccess);
            return new ApiResult(isSuccess, FailedReason.NoReason);
        }

        /// <summary>
        /// Unlike CreateFavoriteAsync, there is no store lookup and no JSON parsing: the only guard
        /// is a delete of the same favorite id already awaiting its response.
        /// </summary>
        public async Task<ApiResult> DeleteFavoriteAsync(string favoriteId)
        {
            Logger.Info("DeleteFavoriteAsync() called, favoriteId" + favoriteId);

            DeleteFavoriteParam param = new DeleteFavoriteParam();
            param.LocationId = Id;
            param.FavoriteId = favoriteId;

            if (favoriteRemoveIds.ContainsKey(favoriteId))
            {
                Logger.Info("favoriteId:" + favoriteId + " already requested.");
                return new ApiResult(false, FailedReason.AlreadyRequested);
            }

            bool addRet = favoriteRemoveIds.TryAdd(favoriteId, favoriteId);
            Logger.Info($"favoriteId:{favoriteId} request added!, addRet:{addRet}");

            // If this throws, the favorite id is removed from the set before the exception
            // propagates.
            PropertyList propData;
            try
            {
                propData = await Requester.RequestAsync(param);
            }
            catch
            {
                favoriteRemoveIds.TryRemove(favoriteId, out string failedFavoriteId);
                throw;
            }

            // As in CreateFavoriteAsync, the out value equals the id that was passed in, so the
            // log shows the same id.
            bool removeRet = favoriteRemoveIds.TryRemove(favoriteId, out favoriteId);
            Logger.Info($"favoriteId:{favoriteId} request removed!, removeRet:{removeRet}");

            var isSuccess = false;
            propData.ReadProperty(PropertyKey.DeleteFavoriteResult, ref isSuccess);

            return new ApiResult(isSuccess, FailedReason.NoReason);
        }

        public async Task<ApiResult> DeleteModeAsync(string modeId, ModeType type = ModeType.Scene)
        {
            Logger.Info("DeleteModeAsync() called, modeId :" + modeId);

            PropertyList resultData = await Requester.RequestAsync(new DeleteModeParam { LocationId = Id, SceneId = modeId });
            var isSuccess = false;
            var sceneId = string.Empty;
            resultData.ReadProperty(PropertyKey.Result, ref isSuccess);
            resultData.ReadProperty(PropertyKey.SceneId, ref sceneId);
            Logger.Info($"DeleteModeAsync() done, isSuccess:{isSuccess}, sceneId{sceneId}");
            return new ApiResult(isSuccess, FailedReason.NoReason);
        }

        public async Task<ApiResult> DeleteRoomAsync(string roomId)
        {
            Logger.Info("DeleteRoomAsync() called, roomId : " + roomId);
            var resultData = await Requester.RequestAsync(new DeleteRoomParam { LocationId = Id, RoomId = roomId });
            var isSuccess = false;
            resultData.ReadProperty(PropertyKey.DeleteRoomResult, ref isSuccess);
            return new ApiResult(isSuccess, FailedReason.NoReason);
        }

        /// <summary>
        /// Copies five response fields into a FavoriteMigrationStatusResult; Result is the outcome
        /// of the request itself, separate from IsMigrated.
        /// </summary>
        public async Task<FavoriteMigrationStatusResult> GetFavoriteMigrationStatusAsync()
        {
            Logger.Info("GetFavoriteMigrationStatusAsync() called, locationId : " + Id);
            PropertyList resultData = await Requester.RequestAsync(new GetFavoriteMigrationStatusParam(Id));

            bool result = false;
            string locationId = "";
            bool isMigrated = false;
            string lastUpdatedDate = "";
            string deviceModel = "";

            resultData.ReadProperty(FavoriteMigrationStatusKey.GetFavoriteMigrationStatusResult, ref result);
            resultData.ReadProperty(FavoriteMigrationStatusKey.LocationId, ref locationId);
            resultData.ReadProperty(FavoriteMigrationStatusKey.IsMigrated, ref isMigrated);
            resultData.ReadProperty(FavoriteMigrationStatusKey.LastUpdatedDate, ref lastUpdatedDate);
            resultData.ReadProperty(FavoriteMigrationStatusKey.DeviceModel, ref deviceModel);

            var migrationStatus = new FavoriteMigrationStatusResult
            {
                Result = result,
                LocationId = locationId,
                IsMigrated = isMigrated,
                LastUpdatedDate = lastUpdatedDate,
                DeviceModel = deviceModel
            };

            return migrationStatus;
        }

        /// <summary>
        /// Sends no request, so the list holds only what the store already has for this location.
        /// </summary>
        public async Task<List<IFavorite>> GetFavoritesAsync()
        {
            return await GetFavoritesAsyncInternal();
        }

        /// <summary>
        /// Synchronous read of favorites stored under this location's Id; GetFavorite looks up by
        /// the favorite's own id instead.
        /// </summary>
        public List<IFavorite> GetFavorites()
        {
            return Fsm.Instance.GetItems<IFavorite>(this.Id);
        }

        public IFavorite GetFavorite(string favoriteId)
        {
            return Fsm.Instance.GetItem<IFavorite>(favoriteId);
        }

        public List<IMode> GetModes()
        {
            return Fsm.Instance.GetItems<IMode>(this.Id);
        }

        public IMode GetMode(string modeId)
        {
            return Fsm.Instance.GetItem<IMode>(modeId);
        }

        public List<IRoutine> GetRoutines()
        {
            return Fsm.Instance.GetItems<IRoutine>(this.Id);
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
        /// Logs each id, then sends the whole list in one request, with its count as DevicesSize
        /// and this location's Id as LocationId.
        /// </summary>
        public async Task<ApiResult> MoveDevicesAsync(List<string> deviceIdList, string newLocationId, string newRoomId)
        {
            Logger.Info($"MoveDevicesAsync() called, deviceIdCount : {deviceIdList.Count()}, newLocationId : {newLocationId}, newRoomId : {newRoomId}");
            foreach (var deviceId in deviceIdList)
            {
                Logger.Info("move device id: " + deviceId);
            }

            var resultData = await Requester.RequestAsync(new MoveDevicesParam
            {
                DeviceIdList = deviceIdList,
                LocationId = Id,
                RoomId = newRoomId,
                DevicesSize = deviceIdList.Count()
            });

            var isSuccess = false;
            resultData.ReadProperty(PropertyKey.MoveDevicesResult, ref isSuccess);
            return new ApiResult(isSuccess, FailedReason.NoReason);
        }

        /// <summary>
        /// Sends the favorites JSON array in one request under this location's Id; this method does
        /// not change the store itself.
        /// </summary>
        public async Task<ApiResult> ReplaceFavoritesAsync(string favoritesJson)
        {
            Logger.Info("ReplaceFavoritesAsync() called");
            var resultData = await Requester.RequestAsync(new ReplaceFavoriteParam { LocationId = Id, FavoriteInfoArray = favoritesJson });
            var isSuccess = false;
            resultData.ReadProperty(PropertyKey.ReplaceFavoriteResult, ref isSuccess);
            return new ApiResult(isSuccess, FailedReason.NoReason);
        }

        /// <summary>
        /// Only the update-result flag reaches the ApiResult; the location id, echoed status info
        /// and status result are read just for logging.
        /// </summary>
        public async Task<ApiResult> SetFavoriteMigrationStatusAsync(string migrationStatusJson)
        {
            Logger.Info("SetFavoriteMigrationStatusAsync() called, locationId : " + Id + ", migraionStatusJson: " + migrationStatusJson);

            var resultData = await Requester.RequestAsync(new SetFavoriteMigrationStatusParam(Id)
            {
                FavoriteMigrationStatusInfo = migrationStatusJson
            });

            var isSuccess = false;
            resultData.ReadProperty(UpdateFavoriteMigrationStatusKey.UpdateFavoriteMigrationStatusResult, ref isSuccess); 
            
            var locationId = string.Empty;
            resultData.ReadProperty(UpdateFavoriteMigrationStatusKey.LocationId, ref locationId);

            var migrationStatusInfo = string.Empty;
            resultData.ReadProperty(UpdateFavoriteMigrationStatusKey.FavoriteMigrationStatusInfo, ref migrationStatusInfo);

            var statusResult = string.Empty;
            resultData.ReadProperty(UpdateFavoriteMigrationStatusKey.StatusResult, ref statusResult);

            Logger.Info($"SetFavoriteMigrationStatusAsync() isSuccess: {isSuccess}, locationId: {locationId}, migrationStatusInfo: {migrationStatusInfo}, statusResult: {statusResult}");

            return new ApiResult(isSuccess, FailedReason.NoReason);
        }

        /// <summary>
        /// Runs on a thread-pool task; when lifes are not cached it awaits RequestLifesAsync first,
        /// then returns whatever the store holds under this location's Id.
        /// </summary>
        public async Task<List<ILife>> GetLifesAsync()
        {
            return await Task.Run(async () =>
            {
                Logger.Info($"Life's IsCached: {IsLifeCached}");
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

        /// <summary>
        /// Wraps the synchronous store read in Task.Run, so GetFavoritesAsync callers await it off
        /// the calling thread.
        /// </summary>
        private async Task<List<IFavorite>> GetFavoritesAsyncInternal()
        {
            return await Task.Run(async () =>
            {
                return Fsm.Instance.GetItems<IFavorite>(Id);
            });
        }

        /// <summary>
        /// Sends a favorite list request for this location and discards the returned property list.
        /// </summary>
        private async Task RequestFavoriteListAsync()
        {
            Logger.Info("RequestFavoriteListAsync()");

            await Requester.RequestAsync(new GetFavoriteListParam(Id));

            Logger.Info("RequestFavoriteListAsync() done");
        }

        /// <summary>
        /// Sends a lifes request for this location and discards the returned property list;
        /// GetLifesAsync reads the lifes from the store afterwards.
        /// </summary>
        private async Task RequestLifesAsync()
        {
            Logger.Info("RequestLifesAsync() start");

            await Requester.RequestAsync(new GetLifesParam(Id));

            Logger.Info("RequestLifesAsync() done");
        }

        /// <summary>
        /// Sends the onboarding parameters with this location's Id and packs the success flag,
        /// codeset and new device id into an IrOnboardingResult.
        /// </summary>
        private async Task<OnboardingResult> CreateIrDevice(OnboardingParam onboardingInfo)
        {
            Logger.Info("CreateIrDevice() called");
            PropertyList propData = await Requester.RequestAsync(new CreateIrDeviceParam(onboardingInfo, Id));
            var isSuccess = false;
            string codeset = string.Empty;
            string deviceId = string.Empty;

            propData.ReadProperty(PropertyKey.Result, ref isSuccess);
            propData.ReadProperty(PropertyKey.DeviceId, ref deviceId);
            propData.ReadProperty(IrPropertyKey.Codeset, ref codeset);
            Logger.Info($"isSuccess:{isSuccess}, codeset:{codeset}, deviceId:{deviceId}");
            return new IrOnboardingResult(OnboardingType.IrDevice, isSuccess, codeset, deviceId);
        }

        /// <summary>
        /// Doubled braces print literal { and }, giving output such as {Id:..., Name:...,
        /// IsOwner:..., ...}.
        /// </summary>
        public override string ToString()
        {
            return $"{{Id:{Id}, Name:{Name}, IsOwner:{IsOwner}, OwnerName:{OwnerName}, IsLifeCached:{IsLifeCached}, Permission:{Permission}}}";
        }

        /// <summary>
        /// Compares Id, Name, OwnerName and Permission; IsOwner and IsLifeCached are not compared,
        /// and Permission uses ==, which for an interface-typed property is reference equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            var t = obj as Location;
            if (Id == t?.Id && Name == t?.Name && OwnerName == t?.OwnerName && Permission == t?.Permission)
                return true;

            return false;
        }
    }
} // namespace Tizen.TV.GarvaVel
