/*
 * Implements the SmartThings service calls by building a request parameter object for each call,
 * awaiting Requester.RequestAsync, and copying typed fields out of the returned PropertyList by
 * ref into locals seeded with false, an empty string or 0. Notification block lists cross the
 * request boundary as JSON array strings, which the private helpers convert in both directions.
 * The Wi-Fi locker setting travels as an integer inside an "enabled" JSON object. Scan calls only
 * log an error.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.GarvaVel
{
    class StService : IStService
    {
        private readonly uint reqTimeoutSec = 10;
        public string ServiceName => ServiceNames.SmartThings;
        public StService()
        {
            Logger.Info("StService()");
        }
        /// <summary>
        /// Scanning has no effect in this service; the call only logs an error and returns.
        /// </summary>
        public void StartScan(uint timeoutSec)
        {
            DetailLogger.Error("Not Supported");
        }
        public void StopScan()
        {
            DetailLogger.Error("Not Supported");
        }
        public async Task<GetDeviceIconResult> GetDeviceIconsInfoAsync()
        {
            Logger.Info("GetDeviceIconsInfoAsync() called");

            var requestParam = new GetDeviceIconInfoParam("");
            var propertyList = await Requester.RequestAsync(requestParam);

            var iconInfoJson = string.Empty;
            // Result is not read for this request, so the returned object carries only the icon
            // JSON string.
            propertyList.ReadProperty(PropertyKey.DeviceIconInfo, ref iconInfoJson);
            Logger.Info($"request done. iconInfoJson: {iconInfoJson}");

            return new GetDeviceIconResult { IconInfoJson = iconInfoJson };
        }

        public async Task<GetSceneIconResult> GetSceneIconsInfoAsync()
        {
            Logger.Info("GetSceneIconsInfoAsync() called");

            var requestParam = new GetSceneIconInfoParam();
            var propertyList = await Requester.RequestAsync(requestParam);

            var isSuccess = false;
            // Result and the icon JSON are read independently, and isSuccess does not decide
            // whether the icon string is read.
            propertyList.ReadProperty(PropertyKey.Result, ref isSuccess);

            var iconInfoJson = string.Empty;
            propertyList.ReadProperty(PropertyKey.SceneIconInfo, ref iconInfoJson);
            Logger.Info($"request done. IsSuccess: {isSuccess}, iconInfoJson: {iconInfoJson}");

            return new GetSceneIconResult(isSuccess, iconInfoJson);
        }

        public async Task<ApiResult> SendActiveUserEventAsync(int category, int action, string label, string metadata)
        {
            Logger.Info($"category:{category} action:{action}, label:{label}, metadata:{metadata}");

            var requestParam = new SendActiveUserEventParam(category, action, label, metadata);
            var propertyList = await Requester.RequestAsync(requestParam);

            var isSuccess = false;
            propertyList.ReadProperty(PropertyKey.Result, ref isSuccess);
            Logger.Info($"SendActiveUserEventAsync() done. Result: {isSuccess}");

            // FailedReason.NoReason is returned even when isSuccess is false, so callers can tell
            // success from failure but not the cause.
            return new ApiResult(isSuccess, FailedReason.NoReason);
        }
        public bool SendPiperEvent(PiperParam param)
        {
            // Unlike the other calls, this one is synchronous and bypasses Requester; the bool
            // from PiperLogger.Instance.AddEvent is returned unchanged.
            return PiperLogger.Instance.AddEvent(param);
        }

        public async Task<SetNotificationResult> SetNotificationAsync(string pushProvider, string pushRegId,
         string pushAppId, string locale)
        {
            Logger.Info("SetNotificationAsync() pushProvider: " + pushProvider +
                                   ", pushRegId: " + pushRegId +
                                   ", pushAppId: " + pushAppId +
                                   ", locale: " + locale);

            var requestParam = new SetNotificationParam(pushProvider, pushRegId, pushAppId, locale);
            var propertyList = await Requester.RequestAsync(requestParam);

            var isSuccess = false;
            propertyList.ReadProperty(PropertyKey.Result, ref isSuccess);

            return new SetNotificationResult { IsSuccess = isSuccess };
        }

        public async Task<SetNotificationStatusResult> SetNotificationStatusAsync(List<string> blockDeviceIds)
        {
            Logger.Info("SetNotificationStatusAsync()");

            // blockDeviceIds must not be null, because the helper reads Count. An empty list is
            // sent as an empty string, not as "[]".
            var requestParam = new SetNotificationStatusParam { BlockDeviceIdsJson = convertListToBlockDeviceIdsJson(blockDeviceIds) };
            var propertyList = await Requester.RequestAsync(requestParam);

            var isSuccess = false;
            propertyList.ReadProperty(PropertyKey.Result, ref isSuccess);

            return new SetNotificationStatusResult { IsSuccess = isSuccess };

        }

        public async Task<GetNotificationStatusResult> GetNotificationStatusAsync()
        {
            Logger.Info("GetNotificationStatusAsync()");

            var requestParam = new GetNotificationStatusParam();
            var propertyList = await Requester.RequestAsync(requestParam);

            var isSuccess = false;
            propertyList.ReadProperty(PropertyKey.Result, ref isSuccess);

            var blockDeviceIdsJson = string.Empty;
            // The reply carries the blocked ids as a JSON array string, and an empty string
            // becomes an empty list.
            propertyList.ReadProperty(PropertyKey.BlockDeviceIds, ref blockDeviceIdsJson);

            return new GetNotificationStatusResult { IsSuccess = isSuccess, BlockDeviceIds = convertBlockDeviceIdsJsonToList(blockDeviceIdsJson) };
        }

        public async Task<GetWifiUserSettingResult> GetWifiLockerUserSettingAsync()
        {
            Logger.Info("GetWifiLockerUserSettingAsync()");

            var requestParam = new GetWifiLockerUserSettingParam();
            var propertyList = await Requester.RequestAsync(requestParam);

            var isSuccess = false;
            propertyList.ReadProperty(PropertyKey.Result, ref isSuccess);

            var enabled = 0;
            // enabled is read as an int and cast straight to WifiLockerUserSettingType. The enum's
            // numeric values therefore have to match the integers the service uses, and an unknown
            // number becomes an unnamed enum value instead of an error.
            propertyList.ReadProperty(PropertyKey.WifiLockerUserSettingEnabled, ref enabled);
            Logger.Info($"GetWifiLockerUserSettingAsync() done result:{isSuccess}, enabled:{enabled}");
            return new GetWifiUserSettingResult(isSuccess, (WifiLockerUserSettingType)enabled);
        }

        public async Task<ApiResult> SetWifiLockerUserSettingAsync(WifiLockerUserSettingType type)
        {
            Logger.Info($"SetWifiLockerUserSettingAsync() type : {type}");

            // For a setting whose numeric value is 1, the request body is a JSON object with
            // "enabled": 1.
            var requestParam = new SetWifiLockerUserSettingParam(convertTypeToRequestJson(type));
            var propertyList = await Requester.RequestAsync(requestParam);

            var isSuccess = false;
            propertyList.ReadProperty(PropertyKey.Result, ref isSuccess);
            Logger.Info($"SetWifiLockerUserSettingAsync() done result:{isSuccess}");

            return new ApiResult(isSuccess, FailedReason.NoReason);
        }

        /// <summary>
        /// The four Locksmith calls share one shape. Each sends the key, plus the value for create
        /// and update, and returns Result together with the LocksmithInfoJson string. Only the key
        /// is logged, never the value.
        /// </summary>
        public async Task<LocksmithKeyValueResult> CreateLocksmithKeyValueAsync(string key, string value)
        {
            Logger.Info($"CreateLocksmithKeyValueAsync() key : " + key);

            var requestParam = new CreateLocksmithKeyValueParam(key, value);
            var propertyList = await Requester.RequestAsync(requestParam);

            var isSuccess = false;
            propertyList.ReadProperty(PropertyKey.Result, ref isSuccess);

            var jsonData = string.Empty;
            propertyList.ReadProperty(PropertyKey.LocksmithInfoJson, ref jsonData);

            Logger.Info($"CreateLocksmithKeyValueAsync() done result:{isSuccess}, jsonData:{jsonData}");

            return new LocksmithKeyValueResult(isSuccess, jsonData);
        }

        public async Task<LocksmithKeyValueResult> GetLocksmithKeyValueAsync(string key)
        {
            Logger.Info($"GetLocksmithKeyValueAsync() key : " + key);

            var requestParam = new GetLocksmithKeyValueParam(key);
            var propertyList = await Requester.RequestAsync(requestParam);

            var isSuccess = false;
            propertyList.ReadProperty(PropertyKey.Result, ref isSuccess);

            var jsonData = string.Empty;
            propertyList.ReadProperty(PropertyKey.LocksmithInfoJson, ref jsonData);

            Logger.Info($"GetLocksmithKeyValueAsync() done result:{isSuccess}, jsonData:{jsonData}");

            return new LocksmithKeyValueResult(isSuccess, jsonData);
        }

        public async Task<LocksmithKeyValueResult> UpdateLocksmithKeyValueAsync(string key, string value)
        {
            Logger.Info($"UpdateLocksmithKeyValueAsync() key : " + key);

            var requestParam = new UpdateLocksmithKeyValueParam(key, value);
            var propertyList = await Requester.RequestAsync(requestParam);

            var isSuccess = false;
            propertyList.ReadProperty(PropertyKey.Result, ref isSuccess);

            var jsonData = string.Empty;
            propertyList.ReadProperty(PropertyKey.LocksmithInfoJson, ref jsonData);

            Logger.Info($"UpdateLocksmithKeyValueAsync() done result:{isSuccess}, jsonData:{jsonData}");

            return new LocksmithKeyValueResult(isSuccess, jsonData);
        }

        public async Task<LocksmithKeyValueResult> DeleteLocksmithKeyValueAsync(string key)
        {
            Logger.Info($"DeleteLocksmithKeyValueAsync() key : " + key);

            var requestParam = new DeleteLocksmithKeyValueParam(key);
            var propertyList = await Requester.RequestAsync(requestParam);

            var isSuccess = false;
            propertyList.ReadProperty(PropertyKey.Result, ref isSuccess);

            var jsonData = string.Empty;
            propertyList.ReadProperty(PropertyKey.LocksmithInfoJson, ref jsonData);

            Logger.Info($"DeleteLocksmithKeyValueAsync() done result:{isSuccess}, jsonData:{jsonData}");

            return new LocksmithKeyValueResult(isSuccess, jsonData);
        }

        /// <summary>
        /// The Result flag is logged as IsChanged and is the only data carried in
        /// SetServerEnvResult.
        /// </summary>
        public async Task<SetServerEnvResult> SetServerEnvAsync(ServerEnv IotCloud, ServerEnv UiMeta)
        {
            Logger.Info($"SetServerEnv. IotCloud:{IotCloud}, UiMeta:{UiMeta}");

            var requestParam = new SetServerEnvParam(IotCloud, UiMeta);
            var propertyList = await Requester.RequestAsync(requestParam);

            var isSuccess = false;
            propertyList.ReadProperty(PropertyKey.Result, ref isSuccess);
            Logger.Info($"SetServerEnvAsync() done. IsChanged:{isSuccess}");
            return new SetServerEnvResult(isSuccess);
        }

        /// <summary>
        /// Serialises the ids with JArray.ToString(), which formats with indentation by default.
        /// For example, the ids d1 and d2 become a multi-line array holding "d1" and "d2".
        /// </summary>
        private string convertListToBlockDeviceIdsJson(List<string> blockDeviceIds)
        {
            // An empty list short-circuits to an empty string, which
            // convertBlockDeviceIdsJsonToList also reads as "no ids".
            if (blockDeviceIds.Count == 0)
            {
                Logger.Info("block device id is empty");
                return string.Empty;
            }

            JArray blockDeviceIdsJson = new JArray();

            foreach (var blockDeviceId in blockDeviceIds)
            {
                blockDeviceIdsJson.Add(blockDeviceId);
            }
            Logger.Info("blockDeviceIdsJson: " + blockDeviceIdsJson.ToString());

            return blockDeviceIdsJson.ToString();
        }

        /// <summary>
        /// Parses a JSON array string into a list of strings. JArray.Parse throws on text that is
        /// not a JSON array. Each element is taken through ToString, which for a string element
        /// gives its text without quotes.
        /// </summary>
        private List<string> convertBlockDeviceIdsJsonToList(string blockDeviceIdsJson)
        {
            List<string> blockDeviceIds = new List<string>();

            // An empty reply means no blocked ids and skips parsing, matching the empty string
            // sent for an empty list.
            if (blockDeviceIdsJson == string.Empty)
            {
                return blockDeviceIds;
            }

            JArray blockDeivceIdsArray = JArray.Parse(blockDeviceIdsJson);

            foreach (var blockDeivceId in blockDeivceIdsArray)
            {
                blockDeviceIds.Add(blockDeivceId.ToString());
            Logger.Info("block deviceId: " + blockDeivceId.ToString());
            }

            return blockDeviceIds;
        }
        /// <summary>
        /// Builds an indented JSON object whose only field, "enabled", holds the enum's integer
        /// value.
        /// </summary>
        private string convertTypeToRequestJson(WifiLockerUserSettingType type)
        {
            JObject typeJson = new JObject();
            typeJson["enabled"] = (int) type;
            Logger.Info("request Json: " + typeJson.ToString());
            return typeJson.ToString();
        }
    }
}
